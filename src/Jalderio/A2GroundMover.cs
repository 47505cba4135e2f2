/*
 * Remembers a position and later lerps the object back to it, on the fixed timer. Awake builds the
 * lerp and the timed action that drives it. It then disables the return and saves the spawn
 * position. FixedUpdate ticks the timed action, which advances the lerp only while its cancel
 * condition is false.
 */
using Jalderio;
using UnityEngine;
using GameBasic;

namespace Jalderio
{
public class A2GroundMover : MonoBehaviour {

	[HideInInspector]public A2GroundMoverManager manager;
	[Header("Move Back")]
	public float moveBackDelay = 1f;
	private float moveBackTime = 1f;
	[Header("Component Reference")]
	public BoxCollider2D cld2d;
	public Rigidbody2D rb2d;
	TimedAction moveBackUpdate;
	LerpMove move;
	Vector3 savedPos;



	void Awake()
	{
		move = new LerpMove ();
		move.SetTimer (TimeFunc.fixedTimer);
		moveBackUpdate = new TimedAction (move.Update);
		moveBackUpdate.SetTimer (TimeFunc.fixedTimer);

		StopMoveBack ();
		SavePosition ();
	}

	public void FixedUpdate()
	{
		moveBackUpdate.Update ();
	}


	public void SavePosition()
	{
		savedPos = transform.position;
	}

	public void StartMoveBack()
	{
		// The lerp runs from wherever the object is now to the last saved position, over
		// moveBackTime.
		move.Set (transform, this.transform.position, savedPos, moveBackTime, null).Start ();
		moveBackUpdate.startDelay = moveBackDelay;
		moveBackUpdate.Start ();
		// The action is armed last, after the lerp and delay are set; StopMoveBack flips this
		// condition back to true.
		moveBackUpdate.cancelCondition = ConstValue.FALSE;
	}

	public void StopMoveBack()
	{
		moveBackUpdate.cancelCondition = ConstValue.TRUE;
	}
}
}
