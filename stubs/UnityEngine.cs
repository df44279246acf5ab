// Stand-in for the Unity engine: only what src/ and example/ call. No rendering, no physics but a ray
// against spheres of radius 0.5, no Quaternion maths (only identity). Rotations are not combined
// along the hierarchy (eulerAngles is localEulerAngles); a new parent keeps the local position.
// Instantiate copies field values as they are. StandInEngine is the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public static class StandInEngine
{
	public static Action BuildScene;
	public static Vector3 Mouse;
	public static bool Click;
	public static KeyCode? Key;
	public static Texture2D CursorTexture;
	public static readonly List<GameObject> Objects = new List<GameObject> ();
	internal static List<Coroutine> coroutines = new List<Coroutine> ();
	private static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour> ();
	private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();
	internal static int frameCount;
	internal static bool reload;

	public static void Load ()
	{
		foreach (GameObject g in Objects)
		{
			g.destroyed = true;
		}
		Objects.Clear ();
		coroutines.Clear ();
		awoken.Clear ();
		started.Clear ();
		BuildScene ();
	}

	/// <summary>
	/// Awake and Start run at the start of the next frame for each behaviour not yet seen, so an
	/// object made mid-frame wakes a frame later; Unity calls Awake as soon as an active object is
	/// created.
	/// </summary>
	public static void Frame ()
	{
		List<MonoBehaviour> all = Behaviours ();
		foreach (MonoBehaviour b in all)
		{
			if (awoken.Add (b))
			{
				b.Call ("Awake");
			}
		}
		foreach (MonoBehaviour b in all)
		{
			if (started.Add (b))
			{
				b.Call ("Start");
			}
		}
		foreach (MonoBehaviour b in Behaviours ())
		{
			b.Call ("Update");
		}
		foreach (Coroutine c in coroutines.ToArray ())
		{
			// Coroutines end only when their owner is destroyed and keep stepping while it is
			// inactive; Unity stops them when the object is deactivated.
			if (c.owner == null)
			{
				c.done = true;
			}
			else if (c.frame < frameCount && !c.Waiting ())
			{
				c.Step ();
			}
		}
		coroutines.RemoveAll (c => c.done);
		Click = false;
		Key = null;
		Time.time += Time.deltaTime;
		frameCount++;
		if (reload)
		{
			reload = false;
			Load ();
		}
	}

	private static List<MonoBehaviour> Behaviours ()
	{
		List<MonoBehaviour> list = new List<MonoBehaviour> ();
		foreach (GameObject g in Objects)
		{
			foreach (Component c in g.components)
			{
				if (c is MonoBehaviour && g.activeInHierarchy)
				{
					list.Add ((MonoBehaviour) c);
				}
			}
		}
		return list;
	}
}

public class Object {

	public string name;
	internal bool destroyed;

	internal virtual bool Dead ()
	{
		return destroyed;
	}

	private static bool Alive (Object o)
	{
		return !ReferenceEquals (o, null) && !o.Dead ();
	}

	public static implicit operator bool (Object o)
	{
		return Alive (o);
	}

	public static bool operator == (Object a, Object b)
	{
		return Alive (a) ? ReferenceEquals (a, b) : !Alive (b);
	}

	public static bool operator != (Object a, Object b)
	{
		return !(a == b);
	}

	/// <summary>
	/// Removal is immediate here; Unity destroys at the end of the frame.
	/// </summary>
	public static void Destroy (GameObject obj)
	{
		obj.destroyed = true;
		StandInEngine.Objects.Remove (obj);
		foreach (Transform child in obj.transform.children)
		{
			Destroy (child.gameObject);
		}
	}

	public static Object FindObjectOfType (Type type)
	{
		foreach (GameObject g in StandInEngine.Objects)
		{
			Component found = g.components.Find (c => type.IsInstanceOfType (c));
			if (g.activeInHierarchy && found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static T FindObjectOfType<T> () where T : Object
	{
		return (T) FindObjectOfType (typeof (T));
	}

	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
	{
		GameObject copy = CopyTree ((GameObject) original);
		copy.name += "(Clone)";
		copy.transform.position = position;
		// The rotation argument is ignored and the clone's angles are zeroed; Unity applies the
		// given rotation.
		copy.transform.eulerAngles = Vector3.zero;
		return copy;
	}

	private static GameObject CopyTree (GameObject original)
	{
		GameObject copy = new GameObject (original.name);
		copy.tag = original.tag;
		copy.SetActive (original.activeSelf);
		copy.transform.localEulerAngles = original.transform.localEulerAngles;
		copy.transform.local = original.transform.local;
		foreach (Component c in original.components)
		{
			copy.AddComponent ((Component) c.MemberwiseClone ());
		}
		foreach (Transform child in original.transform.children)
		{
			CopyTree (child.gameObject).transform.parent = copy.transform;
		}
		return copy;
	}
}

public class GameObject : Object {

	public string tag = "Untagged";
	public readonly Transform transform = new Transform ();
	internal List<Component> components = new List<Component> ();
	public bool activeSelf { get; private set; }

	public GameObject (string name)
	{
		this.name = name;
		activeSelf = true;
		transform.gameObject = this;
		StandInEngine.Objects.Add (this);
	}

	public bool activeInHierarchy
	{
		get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
	}

	/// <summary>
	/// No OnEnable or OnDisable is called here, unlike Unity.
	/// </summary>
	public void SetActive (bool value)
	{
		activeSelf = value;
	}

	public T GetComponent<T> ()
	{
		return (T) (object) components.Find (c => c is T);
	}

	public T AddComponent<T> () where T : Component, new ()
	{
		return (T) AddComponent (new T ());
	}

	internal Component AddComponent (Component c)
	{
		c.gameObject = this;
		components.Add (c);
		return c;
	}

	public static GameObject Find (string name)
	{
		return StandInEngine.Objects.Find (g => g.name == name && g.activeInHierarchy);
	}
}

public class Component : Object {

	public GameObject gameObject { get; internal set; }

	public Transform transform
	{
		get { return gameObject.transform; }
	}

	public string tag
	{
		get { return gameObject.tag; }
	}

	internal override bool Dead ()
	{
		return gameObject.destroyed;
	}

	public T GetComponent<T> ()
	{
		return gameObject.GetComponent<T> ();
	}
}

public class Transform : Component {

	private Transform parentTrans;
	internal Vector3 local;
	internal List<Transform> children = new List<Transform> ();
	public Vector3 localEulerAngles;

	public Vector3 eulerAngles
	{
		get { return localEulerAngles; }
		set { localEulerAngles = value; }
	}

	public Transform parent
	{
		get { return parentTrans; }
		// The old parent keeps this child in its list, and null throws here; Unity detaches the
		// child from its old parent and accepts null.
		set
		{
			parentTrans = value;
			value.children.Add (this);
		}
	}

	public Vector3 position
	{
		get { return parent == null ? local : parent.position + local; }
		set { local = parent == null ? value : value - parent.position; }
	}
}

public class MonoBehaviour : Component {

	internal void Call (string method)
	{
		MethodInfo m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m != null)
		{
			m.Invoke (this, null);
		}
	}

	public Coroutine StartCoroutine (IEnumerator routine)
	{
		Coroutine c = new Coroutine ();
		c.owner = this;
		c.routine = routine;
		c.frame = StandInEngine.frameCount;
		c.Step ();
		if (!c.done)
		{
			StandInEngine.coroutines.Add (c);
		}
		return c;
	}
}

public class Coroutine {

	internal MonoBehaviour owner;
	internal IEnumerator routine;
	internal int frame;
	internal bool done;

	internal void Step ()
	{
		done = !routine.MoveNext ();
	}

	internal bool Waiting ()
	{
		WaitForSeconds wait = routine.Current as WaitForSeconds;
		Coroutine inner = routine.Current as Coroutine;
		return (wait != null && Time.time < wait.until) || (inner != null && !inner.done);
	}
}

public class WaitForSeconds {

	internal float until;

	public WaitForSeconds (float seconds)
	{
		until = Time.time + seconds;
	}
}

public class Collider : Component {
}

public class MeshRenderer : Component {

	public Material material;
}

public class ParticleSystem : Component {

	public bool isPlaying { get; private set; }

	public void Play ()
	{
		isPlaying = true;
	}
}

public class Camera : Component {

	public static Camera main
	{
		get { return FindObjectOfType<Camera> (); }
	}

	/// <summary>
	/// The point's x and y are used directly as the direction before normalizing, and the camera's
	/// rotation is ignored; Unity maps pixel coordinates through the camera's view.
	/// </summary>
	public Ray ScreenPointToRay (Vector3 point)
	{
		return new Ray (transform.position, new Vector3 (point.x, point.y, 1));
	}
}

public class Material : Object {
}

public class Texture2D : Object {
}

public class SerializeField : Attribute {
}

public enum CursorMode { Auto }

public enum KeyCode { R }

public struct Vector2 {

	public static readonly Vector2 zero;
}

public struct Quaternion {

	public static readonly Quaternion identity;
}

public struct Vector3 {

	public float x;
	public float y;
	public float z;

	public static readonly Vector3 zero;

	public Vector3 (float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3 operator + (Vector3 a, Vector3 b)
	{
		return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Vector3 operator - (Vector3 a, Vector3 b)
	{
		return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public static Vector3 operator * (Vector3 a, float d)
	{
		return new Vector3 (a.x * d, a.y * d, a.z * d);
	}

	internal static float Dot (Vector3 a, Vector3 b)
	{
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}

	public static float Distance (Vector3 a, Vector3 b)
	{
		return (float) Math.Sqrt (Dot (a - b, a - b));
	}

	public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
	{
		return a + (b - a) * Math.Clamp (t, 0, 1);
	}

	public override string ToString ()
	{
		return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}
}

public struct Ray {

	public Vector3 origin;
	public Vector3 direction;

	public Ray (Vector3 origin, Vector3 direction)
	{
		this.origin = origin;
		this.direction = direction * (1 / Vector3.Distance (direction, Vector3.zero));
	}
}

public struct RaycastHit {

	public Collider collider;
}

public static class Physics
{
	public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance)
	{
		hit = new RaycastHit ();
		foreach (GameObject g in StandInEngine.Objects)
		{
			Collider c = g.GetComponent<Collider> ();
			Vector3 toCentre = g.transform.position - ray.origin;
			float along = Vector3.Dot (toCentre, ray.direction);
			// Where the ray enters the sphere; NaN when it passes by, which fails both tests.
			float enter = along - (float) Math.Sqrt (0.25f - Vector3.Dot (toCentre, toCentre) + along * along);
			if (c != null && g.activeInHierarchy && enter >= 0 && enter <= maxDistance)
			{
				maxDistance = enter;
				hit.collider = c;
			}
		}
		return hit.collider != null;
	}
}

public static class Input
{
	public static Vector3 mousePosition
	{
		get { return StandInEngine.Mouse; }
	}

	public static bool GetMouseButtonDown (int button)
	{
		return button == 0 && StandInEngine.Click;
	}

	public static bool GetKeyDown (KeyCode key)
	{
		return StandInEngine.Key == key;
	}
}

public static class Cursor
{
	public static void SetCursor (Texture2D texture, Vector2 hotspot, CursorMode mode)
	{
		StandInEngine.CursorTexture = texture;
	}
}

public static class Application
{
	public static int loadedLevel
	{
		get { return 0; }
	}

	/// <summary>
	/// The level index is ignored, and the scene is rebuilt from BuildScene once the current frame
	/// ends; Unity loads the numbered level.
	/// </summary>
	public static void LoadLevel (int level)
	{
		StandInEngine.reload = true;
	}
}

public static class Time
{
	public static float time { get; internal set; }

	public static float deltaTime
	{
		get { return 0.02f; }
	}
}

public static class Mathf
{
	public const float PI = (float) Math.PI;

	public static float Atan2 (float y, float x)
	{
		return (float) Math.Atan2 (y, x);
	}

	public static float LerpAngle (float a, float b, float t)
	{
		float delta = ((b - a) % 360 + 540) % 360 - 180;
		return a + delta * Math.Clamp (t, 0, 1);
	}
}

public static class Random
{
	private static System.Random random = new System.Random ();

	public static int Range (int min, int max)
	{
		return random.Next (min, max);
	}
}

public static class Debug
{
	public static void Log (object message)
	{
		Console.WriteLine (message);
	}

	public static void LogError (object message)
	{
		Console.Error.WriteLine (message);
	}
}
}
