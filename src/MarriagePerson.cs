/*
 * Spins to Love on start. The first click plays its particles, waits 1.5 seconds, glides over
 * about one second to where the player stood at click time, and then reloads the scene.
 */
using UnityEngine;
using System.Collections;

public class MarriagePerson : CycleFace {

	public ParticleSystem myParts;

	/// <summary>
	/// Makes every click after the first do nothing.
	/// </summary>
	private bool clicked;

	protected override void Start ()
	{
		base.Start ();
		SetFace (FaceType.Love);
	}

	public void ClickedForMarriage()
	{
		if (!clicked)
		{
			myParts.Play ();
			StartCoroutine (MoveToPlayerAndEnd ());
			clicked = true;
		}

	}

	private IEnumerator MoveToPlayerAndEnd ()
	{
		Vector3 start = transform.position;
		Vector3 target = GameObject.Find ("Player").transform.position;

		yield return new WaitForSeconds (1.5F);
		float t = 0;
		while (t < 1)
		{
			transform.position = Vector3.Lerp (start, target, t);
			
			yield return null;
			t += Time.deltaTime;
		}
		EndGame ();
	}

	private void EndGame()
	{
		Application.LoadLevel (Application.loadedLevel);
	}
}
