/*
 * Spawn state that passes its Enter, Doing and Exit straight to a spawn pattern chosen by
 * eMonsterSpawnType at construction. It also nests the boss spawn patterns. Each of these places
 * the owner at a fixed point, sets the animator to idle and switches to Idle. Most of them then
 * set StateDuration to bossEntranceFreezeTime, and some also create companion objects through the
 * boss class.
 */
using UnityEngine;

public class MonsterStateSpawn : FSMState
{
	/// <summary>
	/// Set once in a constructor and never replaced.
	/// </summary>
	private MonsterSpawnPattern spawnPattern;

	/// <summary>
	/// Without a type, the regular spawn pattern is used.
	/// </summary>
	public MonsterStateSpawn(Monster _owner) : base()
	{
		owner = _owner;
        spawnPattern = new MonsterSpawnPatternNormal();
        spawnPattern.CacheValues( _owner );
	}

	public MonsterStateSpawn(Monster _owner, eMonsterSpawnType _type) : base()
	{
		owner = _owner;

		// A type that has no case here leaves spawnPattern null, and the CacheValues call below
		// then throws a NullReferenceException.
		switch( _type )
		{
		case eMonsterSpawnType.CenterSpawn_NoMove :		spawnPattern = new MonsterSpawnPatternCenterSpawnNoMove();		break;
		case eMonsterSpawnType.GhostInBossStage :		spawnPattern = new MonsterSpawnPatternGhostInBossStage();		break;
		case eMonsterSpawnType.BossMotherShip :			spawnPattern = new MonsterSpawnPatternMotherShip();				break;
		case eMonsterSpawnType.BossHeadhunter :			spawnPattern = new MonsterSpawnPatternHeadHunter();				break;
		case eMonsterSpawnType.BossPhantomShip :		spawnPattern = new MonsterSpawnPatternPhantomShip();			break;
        case eMonsterSpawnType.BossDrChicken:           spawnPattern = new MonsterSpawnPatternDrChicken();              break;
		case eMonsterSpawnType.BossRedHood :			spawnPattern = new MonsterSpawnPatternRedHood();				break;
		case eMonsterSpawnType.BossRadiowaveTV :		spawnPattern = new MonsterSpawnPatternRadiowaveTV();			break;
		case eMonsterSpawnType.BossRadiowaveSuperStar :	spawnPattern = new MonsterSpawnPatternRadiowaveSuperStar();		break;
		case eMonsterSpawnType.BossNightmareBurn :		spawnPattern = new MonsterSpawnPatternNightmareBurn();			break;
		case eMonsterSpawnType.BossNightmareBurnOut :	spawnPattern = new MonsterSpawnPatternNightmareBurnOut();		break;
		case eMonsterSpawnType.BossSeimei :				spawnPattern = new MonsterSpawnPatternSeimei();					break;
		case eMonsterSpawnType.BossPrince:				spawnPattern = new MonsterSpawnPatternPrince();					break;
		case eMonsterSpawnType.DustFlower:				spawnPattern = new MonsterSpawnPatternDustFlower();				break;
		case eMonsterSpawnType.Normal :					spawnPattern = new MonsterSpawnPatternNormal();					break;
		}
		// Must run before Enter, because every pattern reads owner.
		spawnPattern.CacheValues( _owner );
	}

    public override void Enter()
    {
        spawnPattern.EnterAction();
    }

    public override void Doing()
    {
        spawnPattern.DoingAction();
    }

    public override void Exit()
    {
        spawnPattern.ExitAction();
    }




	/// <summary>
	/// Top-center spawn, placed one collider radius below PlayFence.w so the circle stays inside
	/// the top edge. Example: w = 10 and radius 1.5 give y = 8.5.
	/// </summary>
	public class MonsterSpawnPatternMotherShip : MonsterSpawnPattern // 보스, 상단 스폰
	{
		public MonsterSpawnPatternMotherShip() : base() { }

		public override void EnterAction()
		{
			spawnPos = getSpawnPos();
			owner.transform.position = spawnPos;
			owner.Animator.SetBool( "IsMove", false );
			owner.Animator.Play( "Idle" );

			owner.SetCurrentState( ePawnState.Idle );
			// Assigned after the switch to Idle; the same order is used by the other bosses that
			// set it.
			owner.StateDuration = bossEntranceFreezeTime;
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			CircleCollider2D coll2d = owner.gameObject.GetComponent<CircleCollider2D>();

			return new Vector2( CommonResources.PlayCenter.x, CommonResources.PlayFence.w - coll2d.radius );
		}
	}

	/// <summary>
	/// Center spawn with the shared boss entrance freeze.
	/// </summary>
	public class MonsterSpawnPatternHeadHunter : MonsterSpawnPattern // 보스, 중앙 스폰
	{
		public MonsterSpawnPatternHeadHunter() : base() { }

		public override void EnterAction()
		{
			spawnPos = getSpawnPos();
			owner.transform.position = spawnPos;
			owner.Animator.SetBool( "IsMove", false );
			owner.Animator.Play( "Idle" );

			owner.SetCurrentState( ePawnState.Idle );
			owner.StateDuration = bossEntranceFreezeTime;
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			return new Vector2( CommonResources.PlayCenter.x, CommonResources.PlayCenter.y );
		}
	}

	/// <summary>
	/// Fixed world point (0, 9), whatever the fence or center.
	/// </summary>
	public class MonsterSpawnPatternPhantomShip : MonsterSpawnPattern // 보스, 고정 위치 스폰
	{
		public MonsterSpawnPatternPhantomShip() : base() { }

		public override void EnterAction()
		{
			spawnPos = getSpawnPos();
			owner.transform.position = spawnPos;
			owner.Animator.SetBool( "IsMove", false );
			owner.Animator.Play( "Idle" );

			owner.SetCurrentState( ePawnState.Idle );
			owner.StateDuration = bossEntranceFreezeTime;
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			return new Vector2( 0f, 9f );
		}
	}

    public class MonsterSpawnPatternDrChicken : MonsterSpawnPattern // 치킨 보스, 중앙 스폰
    {
        public MonsterSpawnPatternDrChicken()
            : base() { }

        public override void EnterAction()
        {
            // The owner must be a BossDrChicken; otherwise the cast gives null and the next access
            // throws.
            BossDrChicken drChicken = owner as BossDrChicken;


            spawnPos = getSpawnPos();
            drChicken.transform.position = spawnPos;
            drChicken.Animator.SetBool("IsMove", false);
            drChicken.Animator.Play("Idle");

            drChicken.SetCurrentState( ePawnState.Idle );
            drChicken.StateDuration = bossEntranceFreezeTime;


            // The wire fence is created only after the boss has been placed and set to Idle.
            drChicken.CreateWireFenceFromFirstPhase();

        }

        public override void DoingAction() { }

        public override void ExitAction() { }

        private Vector3 getSpawnPos()
        {
            return new Vector2(CommonResources.PlayCenter.x, CommonResources.PlayCenter.y);
        }
    }

	/// <summary>
	/// Center spawn with the shared boss entrance freeze.
	/// </summary>
	public class MonsterSpawnPatternRedHood : MonsterSpawnPattern // 보스, 중앙 스폰
	{
		public MonsterSpawnPatternRedHood() : base() { }

		public override void EnterAction()
		{
			spawnPos = getSpawnPos();
			owner.transform.position = spawnPos;
			owner.Animator.SetBool( "IsMove", false );
			owner.Animator.Play( "Idle" );

			owner.SetCurrentState( ePawnState.Idle );
			owner.StateDuration = bossEntranceFreezeTime;
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			return new Vector2( CommonResources.PlayCenter.x, CommonResources.PlayCenter.y );
		}
	}

	public class MonsterSpawnPatternRadiowaveTV : MonsterSpawnPattern // 보스, 중앙 스폰
	{
		public MonsterSpawnPatternRadiowaveTV() : base() { }

		public override void EnterAction()
		{
			// The owner must be a BossRadiowaveTV. Its super star and electric tower are created
			// after it has been placed.
			BossRadiowaveTV radiowaveTV = owner as BossRadiowaveTV;


			spawnPos = getSpawnPos();
			radiowaveTV.transform.position = spawnPos;
			radiowaveTV.Animator.SetBool("IsMove", false);
			radiowaveTV.Animator.Play("Idle");

			radiowaveTV.SetCurrentState( ePawnState.Idle );
			radiowaveTV.StateDuration = bossEntranceFreezeTime;

			radiowaveTV.CreateRadiowaveSuperStar();
			radiowaveTV.CreateElectricTower();
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			return new Vector2( CommonResources.PlayCenter.x, CommonResources.PlayCenter.y );
		}
	}


	/// <summary>
	/// Placed at the center and then deactivated, with no StateDuration; it stays hidden until
	/// other code activates it.
	/// </summary>
	public class MonsterSpawnPatternRadiowaveSuperStar : MonsterSpawnPattern // 중앙 스폰 , but inactive
	{
		public MonsterSpawnPatternRadiowaveSuperStar() : base() { }

		public override void EnterAction()
		{
			spawnPos = getSpawnPos();
			owner.transform.position = spawnPos;
			owner.Animator.SetBool("IsMove", false);
			owner.Animator.Play("Idle");

			owner.SetCurrentState( ePawnState.Idle );
			owner.gameObject.SetActive(false);
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			return new Vector2(CommonResources.PlayCenter.x, CommonResources.PlayCenter.y);
		}
	}



	public class MonsterSpawnPatternNightmareBurn : MonsterSpawnPattern // 보스, 중앙 스폰
	{
		public MonsterSpawnPatternNightmareBurn() : base() { }

		public override void EnterAction()
		{
			// The owner must be a BossNightmareBurn. The burnout and the summoned monsters are
			// created after it is idle.
			BossNightmareBurn burn = owner as BossNightmareBurn;


			spawnPos = getSpawnPos();
			burn.transform.position = spawnPos;
			burn.Animator.SetBool("IsMove", false);
			burn.Animator.Play("Idle");

			burn.SetCurrentState( ePawnState.Idle );
			burn.StateDuration = bossEntranceFreezeTime;

			burn.CreateNightmareBurnout();
			burn.CreateSummonMonsters();
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			return new Vector2(CommonResources.PlayCenter.x, CommonResources.PlayCenter.y);
		}
	}

	/// <summary>
	/// Placed at the center, then deactivated with its collider off. Unlike the other bosses it
	/// gets no entrance freeze.
	/// </summary>
	public class MonsterSpawnPatternNightmareBurnOut : MonsterSpawnPattern
	{
		public MonsterSpawnPatternNightmareBurnOut() : base() { }

		public override void EnterAction()
		{
			BossNightmareBurnOut burnOut = owner as BossNightmareBurnOut;


			spawnPos = getSpawnPos();
			burnOut.transform.position = spawnPos;
			burnOut.gameObject.SetActive(false);
			burnOut.SetEnabledCollider( false );
			burnOut.Animator.SetBool("IsMove", false);
			burnOut.Animator.Play("Idle");

			burnOut.SetCurrentState( ePawnState.Idle );
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			return new Vector2(CommonResources.PlayCenter.x, CommonResources.PlayCenter.y);
		}
	}


	/// <summary>
	/// Center spawn with the shared boss entrance freeze.
	/// </summary>
	public class MonsterSpawnPatternSeimei : MonsterSpawnPattern // 보스, 중앙 스폰
	{
		public MonsterSpawnPatternSeimei() : base() { }

		public override void EnterAction()
		{
			spawnPos = getSpawnPos();
			owner.transform.position = spawnPos;
			owner.Animator.SetBool( "IsMove", false );
			owner.Animator.Play( "Idle" );

			owner.SetCurrentState( ePawnState.Idle );
			owner.StateDuration = bossEntranceFreezeTime;
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			return new Vector2( CommonResources.PlayCenter.x, CommonResources.PlayCenter.y );
		}

	}


	/// <summary>
	/// Center spawn with the shared boss entrance freeze.
	/// </summary>
	public class MonsterSpawnPatternPrince : MonsterSpawnPattern // 보스, 중앙 스폰
	{
		public MonsterSpawnPatternPrince() : base() { }

		public override void EnterAction()
		{
			spawnPos = getSpawnPos();
			owner.transform.position = spawnPos;
			owner.Animator.SetBool("IsMove", false);
			owner.Animator.Play("Idle");

			owner.SetCurrentState( ePawnState.Idle );
			owner.StateDuration = bossEntranceFreezeTime;
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			return new Vector2(CommonResources.PlayCenter.x, CommonResources.PlayCenter.y);
		}
	}



	public class MonsterSpawnPatternDustFlower : MonsterSpawnPattern // 보스, 중앙 스폰
	{
		public MonsterSpawnPatternDustFlower() : base() { }

		public override void EnterAction()
		{
			spawnPos = getSpawnPos();
			owner.transform.position = spawnPos;
			owner.Animator.SetBool( "IsMove", false );
			owner.Animator.Play( "Idle" );

			owner.SetCurrentState( ePawnState.Idle );
			owner.StateDuration = bossEntranceFreezeTime;


			// The cast happens after the owner has been positioned, so the owner must be a
			// BossDustFlower by this point.
			BossDustFlower boss = owner as BossDustFlower;
			boss.createMonsterInGridLayout(10f, false);
		}

		public override void DoingAction() { }

		public override void ExitAction() { }

		private Vector3 getSpawnPos()
		{
			return new Vector2( CommonResources.PlayCenter.x, CommonResources.PlayCenter.y );
		}
	}
}
