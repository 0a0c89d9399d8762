using UnityEngine;

/// <summary>
/// Getting up after rolling, then a short Idle before walking to the monsters.
/// </summary>
public class ZombieStateWakeup : FSMState
{
	private Zombie zom;
	private float elapsedTime;
	private const float wakeupTime = 0.5f;

	public ZombieStateWakeup(Zombie _owner) : base()
	{
		owner = _owner;
		zom = _owner;
	}

	public override void Enter()
	{
		elapsedTime = 0f;
		zom.Rb.velocity = Vector2.zero;
		zom.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
		owner.Animator.Play( "WakeUp" );
	}

	public override void Doing()
	{
		elapsedTime += Time.deltaTime;
		if( elapsedTime > wakeupTime )
		{
			owner.SetCurrentState( ePawnState.Idle );
		}
	}

	public override void Exit()
	{
	}
}
