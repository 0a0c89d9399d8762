/*
 * Fires the zombie along FaceDir at 15 times the total speed buff, with its collider off until it
 * climbs above ZombieSpawnHeightCenter. With DeriveChance it switches to the homing rocket and
 * steers each frame toward a random monster. Any collision moves it to Roll, and Exit resets its
 * rotation and stops the rocket.
 */
using UnityEngine;

public class ZombieStateLaunch : FSMState
{
	private Zombie zom;

	private float defaultForce = 15f;


	public ZombieStateLaunch(Zombie _owner) : base()
	{
		owner = _owner;
		zom = _owner;
	}

	private static System.Action bkp = null;

	/// <summary>
	/// Called every Doing; it stays empty unless homing is set up in Enter.
	/// </summary>
	private System.Action deriveAction = () => { };

	public override void Enter()
	{
        App.Instance.AddAchieveValueLaunchCount(1);

        owner.Animator.Play("Launch");
		rotateDir();
		zom.ZomCollider.enabled = false;


		float shootForce = defaultForce * CommonResources.GetTotalSpeedBuff();
		zom.Rb.velocity = zom.FaceDir * shootForce;


		// A new launch starts without the homing of the last one.
		deriveAction = () => { };
		var deriveChance = App.Instance.GameData.BattleStatusDic[eBattleStatus.DeriveChance];
		if (Random.value < deriveChance )
		{
			zom.LaunchRocket = zom.LaunchDeriveRocket;

			var targetMon = CommonResources.GetRandomMonster();
            if (targetMon != null)
            {
                var targetPos = targetMon.transform.position;
                var currPos = zom.transform.position;
                var distVector = targetPos - currPos;

                float elapsed = 0f;
                deriveAction = () =>
                {
                    // If the target dies or is destroyed, homing ends for the rest of the launch
                    // and the last velocity is kept.
                    if ((targetMon == null) || targetMon.CurrentState == ePawnState.Death)
                    {
                        deriveAction = () => { };
                        return;
                    }


                    targetPos = targetMon.transform.position;
                    currPos = zom.transform.position;
                    distVector = targetPos - currPos;

                    var targetDir = distVector.normalized;

                    elapsed += Time.deltaTime;
                    // The turn rate grows with time, elapsed×15, capped at 7 after about 0.47 s.
                    // At 60 fps the Lerp factor is about 0.025 after 0.1 s and about 0.117 at the
                    // cap.
                    var liftedElapsed = Mathf.Min(7, elapsed * 15);
                    var newFaceDir = Vector2.Lerp(zom.FaceDir, targetDir, Time.deltaTime * liftedElapsed);
                    zom.SetFaceDir( newFaceDir );
                    rotateDir();
                    zom.Rb.velocity = zom.FaceDir * shootForce;
                };
            }
		}

		zom.LaunchRocket.Play();
	}

	public override void Doing()
	{
		if( zom.ZomCollider.enabled == false )
		{
			// The collider is turned on once, the first frame the zombie is above this height.
			if (zom.transform.position.y > CommonResources.ZombieSpawnHeightCenter )
			{
				zom.ZomCollider.enabled = true;
			}
		}

		deriveAction();
	}

	public override void Exit()
	{
		zom.transform.rotation = Quaternion.Euler( 0f, 0f, 0f );
		zom.LaunchRocket.Stop();
	}

	public override void OnCollisionEnter( Collision2D coll )
	{
		zom.SetCurrentState( ePawnState.Roll );
	}


	private void rotateDir()
	{
		// Vector2.Angle gives 0 to 180 with no sign, so the sign is set from x. Example: (1,1)
		// gives -45 (tilt right) and (-1,1) gives +45, which turns the sprite's up toward FaceDir.
		float angle = -Vector2.Angle( Vector2.up, zom.FaceDir );
		if( zom.FaceDir.x < 0 )
		{
			angle = -angle;
		}
		zom.transform.rotation = Quaternion.Euler( 0f, 0f, angle );
	}
}
