/*
 * Idle state that waits idiotTime (0.5 s unless set through IdiotTime) and then switches to Move.
 * A dead owner's timer does not advance.
 */
using UnityEngine;

public class ZombieStateIdle : FSMState
{
	private float elapedTime = 0f;
	private float idiotTime = 0.5f;

	public float IdiotTime { get { return idiotTime; } set { idiotTime = value; } }

	public ZombieStateIdle(Zombie _owner) : base()
	{
		owner = _owner;
	}


	public override void Enter()
	{
		elapedTime = 0f;
		
		owner.Animator.SetBool( "IsMove", false );
	}

	public override void Doing()
	{
		if( owner.CurrentState == ePawnState.Death ) return;

		elapedTime += Time.deltaTime;
		if( elapedTime > idiotTime )
		{
			owner.SetCurrentState( ePawnState.Move );
		}
	}

	public override void Exit()
	{
	}
}
