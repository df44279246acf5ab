/*
 * A crowd member that snaps to a random face at start and offers the same random pick for rerolls.
 */
using UnityEngine;

public class HousePersonGeneric : CycleFace {

	private GameObject player;

	protected override void Start ()
	{
		base.Start ();
		activeFace = ChooseStartFace ();
		ForceFace (activeFace);
		player = GameObject.Find ("Player");
	}

	public FaceType ChooseStartFace()
	{
		
		// The upper bound is exclusive, so 0, 1 and 2 each come up a third of the time: Confused,
		// Happy or Scared.
		int choose = Random.Range (0, 3);
		if (choose == 0)
		{
			return FaceType.Confused;
		}
		else if (choose == 1)
		{
			return FaceType.Happy;
		}

		return FaceType.Scared;
	}

	protected override void Update ()
	{
		base.Update ();
	}



}
