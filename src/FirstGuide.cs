/*
 * A guide head that starts on Happy and, once triggered, turns to Happy, walks to moveTarget, has
 * GameManager build the crowd grid, walks to moveTarget2, and then destroys its parent object.
 */
using UnityEngine;
using System.Collections;

public class FirstGuide : CycleFace {

	private bool didFirstMove;
	[SerializeField]
	private Vector3 moveTarget;
	[SerializeField]
	private Vector3 moveTarget2;

	protected override void Start ()
	{
		base.Start ();
		ForceFace (FaceType.Happy);
	}

	public void FirstGuideMovement()
	{
		StartCoroutine (FirstAnimation ());
		didFirstMove = true;
	}



	private IEnumerator FirstAnimation ()
	{
		yield return StartCoroutine (SpinToVector3 (FaceDirFromType(FaceType.Happy)));
		yield return StartCoroutine (GoToNewPosition (moveTarget));
		GameManager.Instance ().MakeHousePeopleGrid ();
		yield return StartCoroutine (GoToNewPosition (moveTarget2));
		Destroy (transform.parent.gameObject);

	}
}
