/*
 * Runs the scene's two-part flow from mouse clicks. Each frame it refreshes the cursor, reloads
 * the scene on R, and dispatches clicks by state. In part one, the first head click starts the
 * guide and raises the church piece by piece, and a door click opens it and switches to part two.
 * In part two, clicks reroll a crowd member's face or start the marriage ending. The guide calls
 * MakeHousePeopleGrid, which spawns the crowd and shows the door.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {

	private static GameManager instance;

	public enum GameState {PartOne = 0, PartTwo}
	private GameState gameState;

	[SerializeField]
	private Texture2D cursorTextureGreen;
	[SerializeField]
	private Texture2D cursorTextureWhite;

	private FirstPersonDrifter movementScript;

	[SerializeField]
	private GameObject housePerson;
	[SerializeField]
	private Vector3 firstHousePersonSpot;
	private int housePersonRows = 8;
	private int housePersonColumns = 8;
	private float middleSpace = 20F;
	private float breakSpace = 8;

	[SerializeField]
	private GameObject[] churchParts;

	[SerializeField]
	private GameObject door;

	[SerializeField]
	private GameObject marriageFace;

	private bool firstClick;
	/// <summary>
	/// Looks the manager up once and caches it; returns null while none exists in the scene.
	/// </summary>
	public static GameManager Instance()
	{
		if (instance != null)
		{
			return instance;
		}
		instance = FindObjectOfType(typeof(GameManager)) as GameManager;
		return instance;
	}

	private void MovePerson(CycleFace person, Vector3 target)
	{
		person.MoveToNewPosition (target);
	}

	private void SetPersonToFace(CycleFace person, CycleFace.FaceType faceType)
	{
		person.SetFace (faceType);
	}

	private void Awake ()
	{
		movementScript = FindObjectOfType<FirstPersonDrifter> ();
	}

	private void Start ()
	{
	}

	private void Update ()
	{
		ChangeCursor (CursorTexture ());

		if (Input.GetKeyDown(KeyCode.R))
		{
			Application.LoadLevel (Application.loadedLevel);
		}
		if (gameState == GameState.PartOne)
		{
			PartOne ();
		}
		if (gameState == GameState.PartTwo)
		{
			PartTwo ();
		}

	}

	private void PartOne ()
	{
		if (Input.GetMouseButtonDown(0) && CursorCollider() != null)
		{
			if (CursorCollider().tag == "Head")
			{
				// Keeps later head clicks from restarting the guide and the church.
				if (!firstClick)
				{
					CursorCollider().gameObject.GetComponent<FirstGuide> ().FirstGuideMovement ();
					StartCoroutine (MakeChurch ());
					firstClick = true;
				}

			}
			else if (CursorCollider().tag == "Door")
			{
				OpenDoor ();
				gameState = GameState.PartTwo;
				marriageFace.SetActive (true);
			}
		}
	}

	private void PartTwo ()
	{
		if (Input.GetMouseButtonDown (0) && CursorCollider () != null)
		{
			if (CursorCollider().GetComponent<HousePersonGeneric>() != null)
			{
				// The new face is drawn at random, so it can match the current one.
				SetPersonToFace (CursorCollider().GetComponent<CycleFace>(), CursorCollider ().GetComponent<HousePersonGeneric> ().ChooseStartFace ());
			}
			else if (CursorCollider ().GetComponent<MarriagePerson> () != null)
			{
				Debug.Log ("IN MARRIAGE");
				CursorCollider ().GetComponent<MarriagePerson> ().ClickedForMarriage ();
			}
		}
	}

	private void OpenDoor()
	{
		door.SetActive (false);
	}

	private IEnumerator MakeChurch()
	{
		// Activates one part per second, in array order.
		for (int i = 0; i < churchParts.Length; i++)
		{
			churchParts [i].SetActive (true);
			yield return new WaitForSeconds (1);
		}
	}

	private void LockPlayerMovement()
	{

	}

	/// <summary>
	/// Casts from the main camera through the mouse position up to 10 units; each call casts again,
	/// so one click can cast several times.
	/// </summary>
	private Collider CursorCollider()
	{
		RaycastHit hit = new RaycastHit ();
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

		if (Physics.Raycast (ray,out hit, 10))
		{
			return hit.collider;
		}
		return null;
	}
	private Texture2D CursorTexture()
	{
		Collider col = CursorCollider();
		if (col)
		{
			if (col.tag == "Head")
			{
				return cursorTextureGreen;
			}
			if (col.tag == "Door")
			{
				return cursorTextureGreen;
			}
			
		}
		return cursorTextureWhite;
	}

	private void ChangeCursor(Texture2D cursorTexture)
	{
		Cursor.SetCursor (cursorTexture, Vector2.zero, CursorMode.Auto);
	}

	/// <summary>
	/// Builds an 8 by 8 grid on the ground at y 0: rows step along x and columns along z, 8 units
	/// apart. Rows 4 to 7 sit a further 20 units out and turn to 90 degrees instead of 270.
	/// Example: row 5, column 2 lands at firstHousePersonSpot.x plus 60 and firstHousePersonSpot.z
	/// plus 16.
	/// </summary>
	public void MakeHousePeopleGrid()
	{
		door.SetActive (true);
		float ang = 270;
		for (int i = 0; i < housePersonRows; i++)
		{
			for (int x = 0; x < housePersonColumns; x++)
			{
				float xPos = firstHousePersonSpot.x + i * breakSpace;
				if (i >= 4)
				{
					xPos += middleSpace;
					ang = 90;
				}
				float zPos = firstHousePersonSpot.z + x * breakSpace;
				GameObject clone = Instantiate (housePerson, new Vector3 (xPos,0,zPos), Quaternion.identity) as GameObject;
				clone.transform.eulerAngles = new Vector3 (0, ang, 0);
			}
		}
	}

}
