using UnityEngine;

/// <summary>
/// The stage is cleared: zombies on the field stop where they are until the stage is torn down.
/// </summary>
public class ZombieStateStageClose : FSMState
{
	private Zombie zom;

	public ZombieStateStageClose(Zombie _owner) : base()
	{
		owner = _owner;
		zom = _owner;
	}

	public override void Enter()
	{
		zom.Rb.velocity = Vector2.zero;
		zom.ZomCollider.enabled = false;
		zom.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
		owner.Animator.SetBool( "IsMove", false );
		owner.Animator.Play( "Idle" );
	}

	public override void Doing()
	{
	}

	public override void Exit()
	{
	}
}
