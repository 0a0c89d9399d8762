using UnityEngine;

/// <summary>
/// Tumbling after a hit: bounces back from what it hit, off walls and monsters, slowing down,
/// then wakes up. Hits on monsters while rolling are dealt by Zombie.OnCollisionEnter2D.
/// </summary>
public class ZombieStateRoll : FSMState
{
	private Zombie zom;

	// Share of the speed kept when bouncing back from the first hit, and the braking per second.
	private const float bounceKeep = 0.5f;
	private const float breakForce = 1.5f;

	public ZombieStateRoll(Zombie _owner) : base()
	{
		owner = _owner;
		zom = _owner;
	}

	public override void Enter()
	{
		owner.Animator.Play( "Roll" );
		zom.AttackCountIcon.gameObject.SetActive( true );
		// The launch ended on a hit: it rebounds the way it came, a little aside.
		Vector2 v = -zom.Rb.velocity * bounceKeep;
		v.x += Random.Range( -1f, 1f );
		zom.Rb.velocity = v;
	}

	public override void Doing()
	{
		zom.Rb.velocity -= zom.Rb.velocity * Time.deltaTime * breakForce;
		if( zom.Rb.velocity.magnitude < 0.3f )
		{
			owner.SetCurrentState( ePawnState.Wakeup );
		}
	}

	public override void Exit()
	{
		zom.Rb.velocity = Vector2.zero;
	}

	public override void OnCollisionEnter( Collision2D coll )
	{
		// Mirrors the velocity on the surface it met, if it was heading into it.
		Vector2 pos = zom.transform.position;
		Vector2 normal = (pos - coll.collider.ClosestPoint( pos )).normalized;
		if( normal == Vector2.zero ) normal = (pos - (Vector2)coll.transform.position).normalized;
		Vector2 v = zom.Rb.velocity;
		float into = Vector2.Dot( v, normal );
		if( into < 0f )
		{
			zom.Rb.velocity = v - 2f * into * normal;
		}
	}
}
