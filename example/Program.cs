// The start: does the engine's part that Unity's scene and player would do (see README.md).
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public class Program {

	/// <summary>
	/// Load calls BuildScene, so the delegate is set first; every input line, even one Command
	/// ignores, is followed by a printout until end of input.
	/// </summary>
	public static void Main ()
	{
		StandInEngine.BuildScene = BuildScene;
		StandInEngine.Load ();
		string line;
		while ((line = Console.ReadLine ()) != null)
		{
			Command (line);
			Print ();
		}
	}

	/// <summary>
	/// Mouse, click and key run one frame, and wait runs as many frames as its seconds cover; any
	/// other first word returns with no frame, and a missing argument throws. Frame clears Click
	/// and Key, so each is seen for one frame only.
	/// </summary>
	public static void Command (string line)
	{
		string[] words = line.Split (' ');
		int frames = 1;
		if (words [0] == "mouse" || words [0] == "click")
		{
			StandInEngine.Mouse = new Vector3 (Number (words [1]), Number (words [2]), 0);
			StandInEngine.Click = words [0] == "click";
		}
		else if (words [0] == "key")
		{
			StandInEngine.Key = (KeyCode) Enum.Parse (typeof (KeyCode), words [1]);
		}
		else if (words [0] == "wait")
		{
			// For example, wait 2 gives 2 / 0.02 = 100 frames; rounding keeps a quotient that
			// falls just under a whole number from losing a frame.
			frames = (int) Math.Round (Number (words [1]) / Time.deltaTime);
		}
		else
		{
			return;
		}
		for (int i = 0; i < frames; i++)
		{
			StandInEngine.Frame ();
		}
	}

	private static float Number (string word)
	{
		// The invariant culture parses a decimal point the same way under any locale.
		return float.Parse (word, CultureInfo.InvariantCulture);
	}

	private static void Print ()
	{
		Texture2D cursor = StandInEngine.CursorTexture;
		Console.WriteLine ("cursor " + (cursor ? cursor.name : "none"));
		foreach (GameObject g in StandInEngine.Objects)
		{
			ParticleSystem particles = g.GetComponent<ParticleSystem> ();
			// Faces, which have no Collider, and anything under an inactive parent are left out.
			if (g.activeInHierarchy && (g.transform.parent == null || g.GetComponent<Collider> () != null))
			{
				Console.WriteLine (g.name + " " + g.transform.position + " " + g.transform.eulerAngles + (particles && particles.isPlaying ? " particles" : ""));
			}
		}
	}

	public static void BuildScene ()
	{
		// Camera.main finds this camera, so clicks cast from (0, 1, 0), and mouse 0 0 looks
		// straight at the guide's head at (0, 1, 5).
		GameObject player = new GameObject ("Player");
		player.transform.position = new Vector3 (0, 1, 0);
		player.AddComponent<Camera> ();
		player.AddComponent<FirstPersonDrifter> ();

		FirstGuide guide = Person<FirstGuide> ("Guide", new Vector3 (0, 0, 5));
		guide.gameObject.tag = "Head";
		Set (guide, "moveTarget", new Vector3 (5, 0, 5));
		Set (guide, "moveTarget2", new Vector3 (5, 0, 30));

		// The inactive holder keeps the prefab out of updates, raycasts and the printout, while
		// its own activeSelf stays true, so copies of it start active.
		GameObject holder = new GameObject ("PrefabHolder");
		holder.SetActive (false);
		// Person returns the head's script, and its parent body is the prefab.
		GameObject housePerson = Person<HousePersonGeneric> ("HousePerson", Vector3.zero).transform.parent.gameObject;
		housePerson.transform.parent = holder.transform;

		MarriagePerson marriage = Person<MarriagePerson> ("Marriage", new Vector3 (2, 0, 8));
		marriage.myParts = marriage.gameObject.AddComponent<ParticleSystem> ();
		marriage.transform.parent.gameObject.SetActive (false);

		GameObject door = new GameObject ("Door");
		door.tag = "Door";
		door.transform.position = new Vector3 (0, 1, 8);
		door.AddComponent<Collider> ();
		door.SetActive (false);

		GameObject[] churchParts = new GameObject [3];
		for (int i = 0; i < churchParts.Length; i++)
		{
			churchParts [i] = new GameObject ("ChurchPart" + i);
			churchParts [i].SetActive (false);
		}

		// The manager is built last, so its fields point at objects that already exist; Awake and
		// Start wait for the first Frame.
		GameManager manager = new GameObject ("GameManager").AddComponent<GameManager> ();
		Set (manager, "cursorTextureGreen", new Texture2D { name = "green" });
		Set (manager, "cursorTextureWhite", new Texture2D { name = "white" });
		Set (manager, "housePerson", housePerson);
		Set (manager, "firstHousePersonSpot", new Vector3 (-3, 0, 8));
		Set (manager, "churchParts", churchParts);
		Set (manager, "door", door);
		Set (manager, "marriageFace", marriage.transform.parent.gameObject);
	}

	// A body with a head one unit up, which holds the script, a Collider and a face for each FaceType.
	private static T Person<T> (string name, Vector3 position) where T : CycleFace, new ()
	{
		GameObject body = new GameObject (name);
		body.transform.position = position;
		GameObject head = new GameObject (name + "Head");
		head.transform.parent = body.transform;
		head.transform.position = position + new Vector3 (0, 1, 0);
		head.AddComponent<Collider> ();
		string[] faceNames = Enum.GetNames (typeof (CycleFace.FaceType));
		MeshRenderer[] faces = new MeshRenderer [faceNames.Length];
		Material[] mats = new Material [faceNames.Length];
		for (int i = 0; i < faceNames.Length; i++)
		{
			GameObject face = new GameObject (faceNames [i]);
			face.transform.parent = head.transform;
			faces [i] = face.AddComponent<MeshRenderer> ();
			mats [i] = new Material { name = faceNames [i] };
		}
		T script = head.AddComponent<T> ();
		Set (script, "myFaces", faces);
		Set (script, "myMats", mats);
		return script;
	}

	private static void Set (object target, string field, object value)
	{
		// Only non-public instance fields are found; a name that matches none makes GetField
		// return null, and this line then throws.
		target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (target, value);
	}
}
