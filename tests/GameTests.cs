/*
 * Drives the example scene through Program.Command and StandInEngine.Frame and checks the cursor,
 * positions, angles and activation that follow. Engine state is static and xUnit makes a new
 * instance for each test, so the constructor's Load is what resets objects, coroutines and the
 * awoken and started sets. Time.time is not reset and keeps rising from test to test. The helpers
 * search StandInEngine.Objects directly, inactive objects included, in creation order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Each test loads the example's scene and plays it through the stand-in, as the program does.
public class GameTests {

	public GameTests ()
	{
		StandInEngine.BuildScene = Program.BuildScene;
		StandInEngine.Load ();
	}

	private static GameObject Named (string name)
	{
		return StandInEngine.Objects.Find (g => g.name == name);
	}

	private static List<HousePersonGeneric> HousePeople ()
	{
		List<HousePersonGeneric> people = new List<HousePersonGeneric> ();
		foreach (GameObject g in StandInEngine.Objects)
		{
			// The prefab's head has the same name but sits under the inactive holder, so this
			// check keeps only clones, whose heads keep the name.
			if (g.activeInHierarchy && g.name == "HousePersonHead")
			{
				people.Add (g.GetComponent<HousePersonGeneric> ());
			}
		}
		return people;
	}

	private static bool IsStartFace (Vector3 angles)
	{
		return angles.Equals (new Vector3 (0, 180, 0)) || angles.Equals (Vector3.zero) || angles.Equals (new Vector3 (90, 0, 0));
	}

	private static void ShowCrowd ()
	{
		// From the player at (0, 1, 0), click 0 0 hits the guide's head at (0, 1, 5); wait 2 runs
		// 100 frames.
		Program.Command ("click 0 0");
		Program.Command ("wait 2");
	}

	private static void OpenDoor ()
	{
		ShowCrowd ();
		// The same straight-ahead ray reaches the door at (0, 1, 8) when nothing nearer lies on
		// it.
		Program.Command ("click 0 0");
	}

	[Fact]
	public void CursorIsGreenOverTheGuideAndTheDoorOnly ()
	{
		Program.Command ("mouse 0 0");
		Assert.Equal ("green", StandInEngine.CursorTexture.name);
		Program.Command ("mouse 3 3");
		Assert.Equal ("white", StandInEngine.CursorTexture.name);
		ShowCrowd ();
		Assert.Equal ("green", StandInEngine.CursorTexture.name);
	}

	[Fact]
	public void FirstClickOnGuideWalksItOffAndRaisesChurchCrowdAndDoor ()
	{
		GameObject guide = Named ("Guide");
		Program.Command ("click 0 0");
		Program.Command ("click 0 0");
		while (!Named ("Door").activeSelf)
		{
			StandInEngine.Frame ();
		}
		Assert.Equal (new Vector3 (5, 0, 5), guide.transform.position);
		Program.Command ("wait 0.5");
		Assert.Equal (0, guide.transform.eulerAngles.y % 360, 3);
		Program.Command ("wait 3");
		Assert.False (guide);
		Assert.Equal (64, HousePeople ().Count);
		for (int i = 0; i < 3; i++)
		{
			Assert.True (Named ("ChurchPart" + i).activeSelf);
		}
	}

	[Fact]
	public void MoveToNewPositionWalksTheBodyThere ()
	{
		Program.Command ("wait 0.02");
		Named ("GuideHead").GetComponent<FirstGuide> ().MoveToNewPosition (new Vector3 (0, 5, 9));
		Program.Command ("wait 1");
		Assert.Equal (new Vector3 (0, 0, 9), Named ("Guide").transform.position);
	}

	[Fact]
	public void HousePeopleStandInTwoHalvesOfAnEightByEightGrid ()
	{
		ShowCrowd ();
		List<HousePersonGeneric> people = HousePeople ();
		for (int i = 0; i < people.Count; i++)
		{
			int row = i / 8;
			Transform body = people [i].transform.parent;
			// For example, i = 33 is row 4, so x = -3 + 32 + 20 = 49 and z = 8 + 1 * 8 = 16; the
			// index order is the order in which clones were added to Objects.
			Assert.Equal (new Vector3 (-3 + row * 8 + (row >= 4 ? 20 : 0), 0, 8 + i % 8 * 8), body.position);
			Assert.Equal (row >= 4 ? 90 : 270, body.eulerAngles.y);
			Assert.True (IsStartFace (people [i].transform.localEulerAngles));
		}
	}

	[Fact]
	public void DoorOpensPartTwoAndShowsTheMarriageFaceInLove ()
	{
		OpenDoor ();
		Assert.False (Named ("Door").activeSelf);
		Program.Command ("wait 1.1");
		Assert.True (Named ("MarriageHead").activeInHierarchy);
		Assert.Equal (new Vector3 (0, 270, 0), Named ("MarriageHead").transform.localEulerAngles);
	}

	[Fact]
	public void HousePersonSpinsToANewFaceOnlyInPartTwo ()
	{
		ShowCrowd ();
		HousePersonGeneric person = HousePeople () [0];
		person.ForceFace (CycleFace.FaceType.Love);
		// The first body stands at (-3, 0, 8), so its head is at (-3, 1, 8), and -3 / 8 = -0.375
		// aims the click ray at it.
		Program.Command ("click -0.375 0");
		Program.Command ("wait 1.1");
		Assert.Equal (new Vector3 (0, 270, 0), person.transform.localEulerAngles);
		Program.Command ("click 0 0");
		Program.Command ("click -0.375 0");
		Program.Command ("wait 1.1");
		Assert.True (IsStartFace (person.transform.localEulerAngles));
	}

	[Fact]
	public void MarriageFaceFliesToThePlayerThenTheSceneRestarts ()
	{
		OpenDoor ();
		GameObject head = Named ("MarriageHead");
		// The marriage head sits at (2, 1, 8), and 2 / 8 = 0.25 aims the click at it.
		Program.Command ("click 0.25 0");
		Assert.True (head.GetComponent<ParticleSystem> ().isPlaying);
		Vector3 last = head.transform.position;
		for (int i = 0; i < 200 && head; i++)
		{
			last = head.transform.position;
			StandInEngine.Frame ();
		}
		Assert.InRange (Vector3.Distance (last, GameObject.Find ("Player").transform.position), 0, 0.2f);
		Assert.True (GameObject.Find ("Guide"));
		Assert.Empty (HousePeople ());
	}

	[Fact]
	public void RRestartsTheScene ()
	{
		ShowCrowd ();
		GameManager manager = GameManager.Instance ();
		Program.Command ("key R");
		// Command runs one frame, and a reload requested in it rebuilds the scene at that frame's
		// end, so the old manager already reads as destroyed.
		Assert.False (manager);
		Assert.True (GameManager.Instance ());
		Assert.Empty (HousePeople ());
		Assert.Equal (new Vector3 (0, 0, 5), Named ("Guide").transform.position);
	}
}
