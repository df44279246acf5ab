/*
 * Rotates a multi-faced head to show one of six expressions and walks its parent object across the
 * ground. Expression changes turn this object's local rotation, while movement turns and moves the
 * parent, so the two can run as separate coroutines. SetFace animates the turn over one second and
 * ForceFace snaps it at once. MoveToNewPosition first turns the parent toward the target, then
 * slides it there. Awake must run before any of these, since it caches both transforms.
 */
using UnityEngine;
using System.Collections;

public class CycleFace : MonoBehaviour {

	public enum FaceType
	{
		Happy = 0,
		Sad,
		Love,
		Angry,
		Scared,
		Confused

	}
	protected FaceType activeFace;
	[SerializeField]
	protected Material[] myMats;
	[SerializeField]
	protected MeshRenderer[] myFaces;
	protected Transform parentTrans;
	protected Transform myTrans;

	public int testVar;

	/// <summary>
	/// Units per second; a 30-unit walk takes 2 seconds.
	/// </summary>
	protected float moveSpeed = 15;

	/// <summary>
	/// Pairs renderers and materials by index, so myMats needs at least as many entries as myFaces.
	/// </summary>
	protected void AssignMatsToFaces ()
	{
		for (int i = 0; i < myFaces.Length; i++) {
			myFaces [i].material = myMats [i];
		}
	}

	public void SetFace(FaceType face)
	{
		StartCoroutine (SpinToVector3 (FaceDirFromType (face)));
	}
	public void ForceFace(FaceType face)
	{
		myTrans.localEulerAngles = FaceDirFromType (face);
	}

	protected virtual void Awake ()
	{
		parentTrans = transform.parent;
		myTrans = transform;
	}

	protected virtual void Start ()
	{
		AssignMatsToFaces();
	}

	protected virtual void Update ()
	{

	}
	public virtual void MoveToNewPosition(Vector3 newPosition)
	{
		StartCoroutine (GoToNewPosition (newPosition));
	}

	protected virtual IEnumerator GoToNewPosition (Vector3 newPos)
	{
		// Keeps the parent's current height so it moves only across the ground plane.
		newPos = new Vector3 (newPos.x, parentTrans.position.y, newPos.z);
		Vector3 startPos = parentTrans.position;
		// Points from the target back toward the body; SpinBodyToDirection adds 180 degrees to
		// face the other way.
		Vector3 direction = parentTrans.position - newPos;
		yield return StartCoroutine (SpinBodyToDirection (direction));


		float distance = Vector3.Distance (parentTrans.position, newPos);
		float time = distance / moveSpeed;

		float t = 0;
		while (t <1)
		{
			parentTrans.position = Vector3.Lerp (startPos, newPos, t);
			yield return null;
			t += Time.deltaTime / time;
		}
		parentTrans.position = newPos;

	}

	protected virtual IEnumerator SpinBodyToDirection (Vector3 dir)
	{
		float startAng = parentTrans.eulerAngles.y;
		float deltaZ = dir.z;
		float deltaX = dir.x;

		// Atan2 gives the heading for every side of the z axis.
		float angleInDegrees = Mathf.Atan2 (deltaX, deltaZ) * 180 / Mathf.PI;
		// Example: a target straight ahead on +z gives dir (0,0,-d), Atan2 returns 180, and adding
		// 180 gives 360, which faces +z.
		angleInDegrees += 180;

		parentTrans.eulerAngles = new Vector3 (0, angleInDegrees, 0);

		float t = 0;
		while (t < 1)
		{
			float yAng = Mathf.LerpAngle(startAng, angleInDegrees, t);
			parentTrans.eulerAngles = new Vector3 (0, yAng, 0);
			yield return null;
			// The turn finishes in about a third of a second.
			t += Time.deltaTime * 3f;
		}
		parentTrans.eulerAngles = new Vector3 (0, angleInDegrees, 0);
	}

	protected virtual IEnumerator SpinToVector3 (Vector3 target)
	{
		float spinTime = 1f;
		Vector3 startAngles = myTrans.localEulerAngles;
		float t = 0;
		while (t < 1)
		{
			float xAng = Mathf.LerpAngle(startAngles.x, target.x, t);
			float yAng = Mathf.LerpAngle(startAngles.y, target.y, t);			
			float zAng = Mathf.LerpAngle(startAngles.z, target.z, t);

			myTrans.localEulerAngles = new Vector3 (xAng,yAng,zAng);
			yield return null;
			t += Time.deltaTime / spinTime;
		}
		myTrans.localEulerAngles = target;
	}
	/// <summary>
	/// Unknown values log an error and fall back to zero, the same rotation as Happy.
	/// </summary>
	protected Vector3 FaceDirFromType(FaceType face)
	{
		switch (face)
		{
		case FaceType.Happy:
			return Vector3.zero;
		case FaceType.Sad:
			return new Vector3 (0, 90, 0);
		case FaceType.Love:
			return new Vector3 (0, 270, 0);

		case FaceType.Angry:
			return new Vector3 (270, 0, 0);
		case FaceType.Scared:
			return new Vector3 (90, 0, 0);
		case FaceType.Confused:
			return new Vector3 (0, 180, 0);

		default:
			Debug.LogError ("BAD FACE TYPE");
			break;
		}
		return Vector3.zero;
	}
}
