using UnityEngine;

/// <summary>
/// Walks to the nearest monster; touching it attacks (Zombie.OnCollisionStay2D), which pauses in Idle.
/// </summary>
public class ZombieStateMove : FSMState
{
	private Zombie zom;

	public ZombieStateMove(Zombie _owner) : base()
	{
		owner = _owner;
		zom = _owner;
	}

	public override void Enter()
	{
		owner.Animator.SetBool( "IsMove", true );
		owner.Animator.Play( "Move" );
	}

	public override void Doing()
	{
		// A boss's push moves it until the push is over.
		if( zom.IsPushed ) return;
		Vector2 pos = zom.transform.position;
		Monster target = null;
		float nearest = float.MaxValue;
		foreach( Monster mon in CommonResources.CurrentMonsters )
		{
			if( !mon.gameObject.activeInHierarchy || mon.CurrentState == ePawnState.Death ) continue;
			float dist = ((Vector2)mon.transform.position - pos).magnitude;
			if( dist < nearest )
			{
				nearest = dist;
				target = mon;
			}
		}

		if( target == null )
		{
			zom.Rb.velocity = Vector2.zero;
			return;
		}

		Vector2 dir = ((Vector2)target.transform.position - pos).normalized;
		zom.SetFaceDir( dir );
		zom.Rb.velocity = dir * zom.MoveSpeed * CommonResources.GetTotalSpeedBuff();
	}

	public override void Exit()
	{
		zom.Rb.velocity = Vector2.zero;
		owner.Animator.SetBool( "IsMove", false );
	}
}
