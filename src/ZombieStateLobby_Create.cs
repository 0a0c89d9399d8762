/*
 * Drives a newly created lobby zombie through a roll, a wake up and a hand-off to strolling. Enter
 * places it at the spawn marker, aims it at a random point near (0, 6), and gives it a random
 * launch force. Doing then runs one phase per frame. Roll moves and spins the zombie while its
 * force decays, Wakeup plays the wake animation once, and WaitForWake does nothing until the
 * animation-finished callback switches the owner to Lobby_Stroll.
 */
using UnityEngine;

public class ZombieStateLobby_Create : FSMState
{
	private Zombie zom;
	private Vector3 moveDir;
	private float allowPickHeight;
	private float moveForce;

	private const float targetRange = 2f;
	private Vector3 targetPos = new Vector3( 0f, 6f, 0f );

	private const float launchForce = 7f;
	private const float breakForce = 2f;
	private const float wakeupSpeed = 0.1f;
	private const float recoverRotSpeed = 0.5f;
	enum Phase{
		Roll,
		Wakeup,
		WaitForWake,
	}
	private Phase phase;

	public ZombieStateLobby_Create(Zombie _owner)
	{
		owner = _owner;
		zom = _owner;
	}

	public override void Enter ()
	{
		// Drawn above others while rolling; the +2 is undone when the zombie rises above
		// allowPickHeight during the roll, or at the wake up if it never did.
		zom.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder += 2;

		// Each entry offsets the base targetPos afresh.
		Vector3 target = targetPos;
		// Each axis gets an offset in [-2, 2), so the target lies in the square x from -2 to 2 and
		// y from 4 to 8.
		target.x += (Random.value - 0.5f) * 2f * targetRange;
		target.y += (Random.value - 0.5f) * 2f * targetRange;

		//생성 위치 지정
		Vector3 initPos = App.Instance.NewbieStartTransform.position;
		initPos.z = 0f;
		allowPickHeight = App.Instance.NewbieBlockTransform.position.y;
		zom.transform.position = initPos;

		//초기 방향 지정
		moveDir = (target - initPos).normalized;
		// The facing is mostly downward, with a sideways component in [-0.35, 0.35) before
		// normalising.
		zom.SetFaceDir( new Vector3((Random.value-0.5f) * 0.7f, -1f, 0f).normalized );

		//초기 밀려나는 값 지정
		moveForce = (1f + (Random.value * 0.5f)) * launchForce;
		if(CommonResources.IsInOverloadProcess)
		{
			moveForce *= 2f;
			moveDir.x *= 0.66f;
		}
		owner.Animator.Play( "Roll", 0 );
		zom.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
		// Random.Range with ints excludes the upper bound, so the suffix is 0, 1 or 2.
		App.Instance.Sound.Fx.Play( eSFXType.UI, string.Format( "UI_ZombieCreated{0}", Random.Range(0, 3) ) );
		// The collider stays off so the zombie cannot be picked during the roll until it passes
		// allowPickHeight.
		zom.ZomCollider.enabled = false;

		phase = Phase.Roll;
	}

	public override void Doing ()
	{
		if(phase == Phase.Roll){
			//밀려나는 값을 변화
			moveForce -= Time.deltaTime * breakForce * moveForce;
			owner.transform.position += moveDir * moveForce * Time.deltaTime;

			float rotSpeed = 400f;
			// Above 0.5 the zombie spins at force × 400 degrees per second. Below 0.5 it eases
			// back upright, with a slerp rate that grows as the force nears zero.
			if(moveForce > recoverRotSpeed)
			{
				float rotDegree = moveForce * rotSpeed;
				rotDegree *= Time.deltaTime;
				zom.transform.Rotate( Vector3.forward, rotDegree );
			}
			else
			{
				float rotDegree = (recoverRotSpeed - moveForce) * rotSpeed * 0.25f;
				rotDegree *= Time.deltaTime;
				zom.transform.rotation = Quaternion.Slerp( zom.transform.rotation, Quaternion.Euler( 0f, 0f, 0f ), rotDegree );
			}

			//특정 velocity보다 작아지면 wake up
			if(moveForce <= wakeupSpeed)
			{
				moveForce = 0f;
				phase = Phase.Wakeup;
			}

			// The sortingOrder is lowered only in the same step that enables the collider. The
			// Wakeup branch checks the collider for the same reason, so the +2 from Enter is
			// removed exactly once.
			if(!zom.ZomCollider.enabled)
			{
				if(zom.transform.position.y > allowPickHeight)
				{
					zom.ZomCollider.enabled = true;
					zom.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder -= 2;
				}
			}
		}
		else if(phase == Phase.Wakeup)
		{
			moveForce = 0f;
			zom.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
			owner.Animator.Play( "WakeUp" );
			if(!zom.ZomCollider.enabled)
				zom.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder -= 2;
			zom.ZomCollider.enabled = true;

			System.Action canceler = null;
			// The callback ignores other animation states. On the Wakeup finish it switches the
			// owner to Lobby_Stroll and then unsubscribes itself, so it fires only once per
			// creation.
			canceler = owner.OnFinishAnimeState.Subscribe( state=>{
				if(state != ePawnState.Wakeup)
					return;
				
				owner.SetCurrentState( ePawnState.Lobby_Stroll, false );
				canceler();
			} );
			phase = Phase.WaitForWake;
		}
	}

	public override void Exit ()
	{
	}
}
