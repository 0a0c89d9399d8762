using UnityEngine;

/// <summary>
/// Waiting in the launch grid: shown, still, facing up, no collisions until launched.
/// BattlePage moves it up the rows; ZombieLauncher launches it from here.
/// </summary>
public class ZombieStateSpawn : FSMState
{
	private Zombie zom;

	public ZombieStateSpawn(Zombie _owner) : base()
	{
		owner = _owner;
		zom = _owner;
	}

	public override void Enter()
	{
		zom.gameObject.SetActive( true );
		zom.ZomCollider.enabled = false;
		zom.Rb.velocity = Vector2.zero;
		zom.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
		zom.SetFaceDir( Vector3.up );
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
