/*
 * Runs a battle session from the scene load until the return to the lobby or the ending page. The
 * constructor starts loading the battle scene and builds the object pools, and initializeBattle
 * binds the UI, input and timers once that load completes. Each stage is built by
 * initializeNewStage, plays an opening, enters the Watch phase where taps or auto attack launch
 * zombies, and then goes through stageClosing, which destroys the pawns and loops back into
 * initializeNewStage. Stage phases are broadcast through stageStateMIC, and every zombie, monster
 * and bonus box created here listens to it. Deferred steps are tracked in oneTimeObservers,
 * cancelSubscribeList and OnDisposed, so clearBattlePage can cancel whatever is still pending
 * before it applies the rewards and loads the lobby.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using UniRx;
using UniRx.Triggers;

// 각종 전투 관련 생성 객체 업데이트와 전투 도중 일어나는 거의 대부분의 이벤트
public class BattlePage : App.Page
{
	// Common Variable -----------------
	protected SceneAsset<Scene_Battle> mainAsset;
	/// <summary>
	/// Scene bindings, assigned in initBaseSetting after the scene load completes.
	/// </summary>
	protected Scene_Battle bind;
	/// <summary>
	/// Root object for the four battle pools created in the constructor; initBaseSetting later
	/// re-parents it under the scene root.
	/// </summary>
	protected Transform BattlePoolParent;

	#region State
	protected eStageState currentState = eStageState.Init;
	public Broadcaster<eStageState> OnAirStageState { get { return stageStateMIC.Broadcaster; } }
	/// <summary>
	/// Source of OnAirStageState; Say must follow each change of currentState for the pawns and the
	/// bonus box to see it.
	/// </summary>
	protected Broadcaster<eStageState>.MIC stageStateMIC = new Broadcaster<eStageState>.MIC();
	#endregion

	#region Stage
	/// <summary>
	/// Stage number shown to the player. A boss stage keeps the number of the stage before it and
	/// is told apart only by isBossStage.
	/// </summary>
	protected int stage = 1;
	public int StageCount { get { return stage; } }
	/// <summary>
	/// Map objects keyed by the stage number where a map begins; filled in createMapObj and looked
	/// up again in setMapObj.
	/// </summary>
	Dictionary<int, GameObject> stageObjDic = new Dictionary<int, GameObject>();
	#endregion

	#region cancelers
	/// <summary>
	/// Tokens for effects that must finish before a stage may close. waitForStageClosing polls the
	/// count; entries come from the CommonResources wait events and from the bonus box tap.
	/// </summary>
	protected List<object> waitQueue = new List<object>();
	/// <summary>
	/// Exit-button and tap-launch subscriptions; clearGameFunction disposes them all to stop
	/// in-battle input.
	/// </summary>
	protected List<IDisposable> inGameButtonCancel = new List<IDisposable>();
	IDisposable autoAttackCancel;
	/// <summary>
	/// Handle of the standInLineZombieSpawn coroutine started in stageStart; disposed on stage
	/// clear and in clearGameFunction.
	/// </summary>
	IDisposable standInSpawnCancel;
	#endregion

	#region cancelList
	/// <summary>
	/// Unsubscribe actions for the stage-clear and game-over broadcasts, run by clearBattlePage.
	/// </summary>
	protected List<Action> cancelSubscribeList = new List<Action>();
	/// <summary>
	/// Pending one-shot sequences. Each one removes and disposes itself when it fires, so whatever
	/// is still here when clearBattlePage runs has not fired yet and is cancelled.
	/// </summary>
	protected List<IDisposable> oneTimeObservers = new List<IDisposable>();
	#endregion

	#region time
	/// <summary>
	/// Play time is now minus startTime minus leaveDuration, where leaveDuration sums every span
	/// between a focus-out and the following wake-up.
	/// </summary>
	protected DateTime startTime;
	protected DateTime focusOutTime;
	protected TimeSpan leaveDuration;
	#endregion

	#region bonus item resource
	/// <summary>
	/// Gold paid by a GodofGold or Gold box, set in createBonusItemBox from a random monster's kill
	/// reward.
	/// </summary>
	long BonusItemGold;
	StageBonusItem BonusItemBox;
	/// <summary>
	/// Type of the current box; the tap handler checks it to decide whether a box tapped outside
	/// Watch still takes effect.
	/// </summary>
	eStageBonus bonusBoxType;
	#endregion

	#region loot
	/// <summary>
	/// Toggled by the auto attack button; while it is true autoAttackEvent stops accumulating time.
	/// </summary>
	protected bool pauseAutoAttack;
	/// <summary>
	/// Running totals for the HUD counters, raised by the OnAddGold and OnAddGem subscriptions made
	/// in battleLoading.
	/// </summary>
	protected int lootedGem;
	protected long lootedGold;
	#endregion

	public BattlePage(App app) : base(app)
	{
		this.mainAsset = new SceneAsset<Scene_Battle>("Scene_Battle");

		// Subscribing starts the scene load; initializeBattle runs only once that load has
		// completed.
		this.mainAsset.GetLoadObservable().DoOnCompleted(initializeBattle).Subscribe();

		this.App.CurrentScene = eScene.Battle;
		this.App.ApplyUserSetting();
		// Keeps the screen awake during battle; OnApplicationWakeUp sets it again after the app
		// returns.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Input.multiTouchEnabled = true;
		// Touches stay blocked until the battleLoading subscription clears this flag.
		App.TouchBlockInBattle = true;

		{
			// Each block below creates a child of the pool root, adds a pool component that is
			// stored on App, and initializes it from the matching FX prefab with two size
			// arguments.
			var battleParent = new GameObject("Battle Pool Parent");
			this.BattlePoolParent = battleParent.transform;

			var goldParent = new GameObject("Gold Pool");
			goldParent.transform.SetParent(this.BattlePoolParent);
			this.App.BattleGoldCoin = goldParent.AddComponent<GoldCoinPool>();

			var go = this.App.FXElements.GoldCoin.gameObject;
			var goldCoin = go.GetComponent<UIGoldCoin>();
			this.App.BattleGoldCoin.Initialize(goldCoin, 30, 5);
		}

		{
			var dmgParent = new GameObject("Damage FX Pool");
			dmgParent.transform.SetParent(this.BattlePoolParent);
			this.App.BattleDmgFX = dmgParent.AddComponent<DamageFXPool>();

			var go = this.App.FXElements.MonDamagedFX.gameObject;
			var damageFX = go.GetComponent<FXDeactiveSelf>();
			this.App.BattleDmgFX.Initialize(damageFX, 35, 5);
		}

		{
			var deathParent = new GameObject("Death FX Pool");
			deathParent.transform.SetParent(this.BattlePoolParent);
			this.App.BattleDeathFX = deathParent.AddComponent<DeathFXPool>();

			var go = this.App.FXElements.MonDeathFX.gameObject;
			var deathFX = go.GetComponent<FXDeactiveSelf>();
			this.App.BattleDeathFX.Initialize(deathFX, 15, 2);
		}

		{
			var candyParent = new GameObject("Candy Pool");
			candyParent.transform.SetParent(this.BattlePoolParent);
			this.App.BattleCandy = candyParent.AddComponent<CandyPool>();

			var go = this.App.FXElements.Candy.gameObject;
			var candy = go.GetComponent<UICandy>();
			this.App.BattleCandy.Initialize(candy, 20, 5);
		}

		this.App.SetCameraFarClipRestore();
		this.App.VerticalScroller.IsAllowed = false; // 화면 이동을 막는다.
		this.App.VerticalScroller.SetScrollReset();  // 로비에서 이동해 있는 상단 및 하단 바를 원상태로 복귀.
	}

	/// <summary>
	/// Builds the effect that runs when a bonus box of the given type is picked; createBonusItemBox
	/// hands it to the box. The closures read BonusItemBox and BonusItemGold when they run, not
	/// when they are built. Any type without a case here returns null.
	/// </summary>
	Action getBonusItemAction(eStageBonus bonusType)
	{
		switch (bonusType)
		{
			case eStageBonus.GodofGold:
				return () =>
				{
					this.App.ShowPopMsg("GOD of GOLD", 20, new Color(1.0f, 0.8f, 0.7f), BonusItemBox.transform.position, UIPopupMsgElement.eMoveType.Up, 1.0f, 1.0f);
					App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_BonusItem_GodofGold");

					var goldtoGot = BonusItemGold;
					// AddPopupGold replaces goldtoGot through its out parameter, and the coins
					// below split that returned amount.
					CommonResources.AddPopupGold(goldtoGot, out goldtoGot);
					var remainGold = goldtoGot;
					const int divideTime = 20;
					// Twenty coins of 5% each, and the last coin takes the remainder, so the coins
					// add up to the full amount despite truncation. Example: 1,010 gold gives
					// addValue 50 (50.5 truncated); after 19 coins remainGold is 1,010 − 950 = 60,
					// which the last coin carries.
					var addValue = (long)(goldtoGot * 0.05);

					for (int i = 0; i < divideTime; ++i)
					{
						var coin = this.App.BattleGoldCoin.PopBattleObj(BonusItemBox.transform.position);
						coin.Gold = i + 1 == divideTime ? remainGold : addValue;
						remainGold -= addValue;
					}
				};
			case eStageBonus.MoveSpeedUp:
				return () =>
				{
					this.App.ShowPopMsg("SPD UP", 13, new Color(0.7f, 1.0f, 0.8f), BonusItemBox.transform.position, UIPopupMsgElement.eMoveType.Up, 1.0f, 1.0f);
					App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_BonusItem_SpeedUp");
					var duration = this.App.GameData.BonusItemSpeedUpTime;
					var uiSliderParent = this.bind.BonusSpdSlider.transform.parent.gameObject;

					CommonResources.StageItemBonusSpeedRatio = 1.5f;
					// Records when the buff ends. bonusBuffTimer compares it with the current time
					// and calls stopSpeedBuff once it has passed; showing the slider panel is what
					// makes bonusBuffTimer track this buff.
					bonusBuffFinishTimeDic[bonusType] = this.App.CurrentTime + duration;

					uiSliderParent.SetActive(true);
				};
			case eStageBonus.AttackUp:
				return () =>
				{
					this.App.ShowPopMsg("ATK UP", 13, new Color(1.0f, 0.8f, 0.7f), BonusItemBox.transform.position, UIPopupMsgElement.eMoveType.Up, 1.0f, 1.0f);
					App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_BonusItem_AttackUp");
					var duration = this.App.GameData.BonusItemAttackUpTime;
					var uiSliderParent = this.bind.BonusAtkSlider.transform.parent.gameObject;

					// Works like the speed buff: attack is doubled until bonusBuffTimer sees the
					// end time pass and calls stopAttackBuff.
					CommonResources.StageItemBonusAttackRatio = 2f;
					bonusBuffFinishTimeDic[bonusType] = this.App.CurrentTime + duration;

					uiSliderParent.SetActive(true);
				};
			case eStageBonus.Gold:
				return () =>
				{
					this.App.ShowPopMsg("What the Money", 11, new Color(1.0f, 0.8f, 0.7f), BonusItemBox.transform.position, UIPopupMsgElement.eMoveType.Up, 1.0f, 1.0f);
					App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_BonusItem_Gold");

					var goldtoGot = BonusItemGold;
					CommonResources.AddPopupGold(goldtoGot, out goldtoGot);
					var remainGold = goldtoGot;
					const int divideTime = 10;
					// Ten coins of 10% each, and the last coin takes the remainder. Example: 995
					// gold gives 99 per coin and 995 − 891 = 104 on the last one.
					var addValue = (long)(goldtoGot * 0.1);

					for (int i = 0; i < divideTime; ++i)
					{
						var coin = this.App.BattleGoldCoin.PopBattleObj(BonusItemBox.transform.position);
						coin.Gold = i + 1 == divideTime ? remainGold : addValue;
						remainGold -= addValue;
					}
				};
			case eStageBonus.Candy:
				return () =>
				{
					this.App.ShowPopMsg("Candy", 11, new Color(1f, 0.5f, 0.5f), BonusItemBox.transform.position, UIPopupMsgElement.eMoveType.Up, 1.0f, 1.0f);
					App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_BonusItem_Gem");

					// Random.Range with int arguments excludes the upper bound, so the result is 1
					// to 50 candies.
					var candyGet = UnityEngine.Random.Range(1, 51);

					// At most ten candy objects. Each carries candyGet / divideTime and the last
					// carries the rest. Example: 47 gives ten objects of 4 with 47 − 36 = 11 on
					// the last; 7 gives seven objects of 1.
					var divideTime = candyGet > 10 ? 10 : candyGet;
					var gemPerTime = candyGet / divideTime;
					var remainGem = candyGet;

					// The reward total is raised at once; the popped objects only carry the split
					// amounts for display.
					CommonResources.PopupGemReward.Value += candyGet;

					for (int i = 0; i < divideTime; ++i)
					{
						var gem = this.App.BattleCandy.PopBattleObj(BonusItemBox.transform.position);
						gem.Gem = i + 1 == divideTime ? remainGem : gemPerTime;
						remainGem -= gemPerTime;
					}
				};
			case eStageBonus.MonsterAllDead:
				return () =>
				{
					this.App.ShowPopMsg("Kaboooom", 18, new Color(1f, 0.8f, 0.6f), BonusItemBox.transform.position, UIPopupMsgElement.eMoveType.Up, 1.5f, 1.0f);
					App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_BonusItem_MonsterAllDead");

					// The loop runs over a copy, so changes to CurrentMonsters made while the
					// monsters die do not affect it.
					var monsters = new List<Monster>(CommonResources.CurrentMonsters);
					foreach (var mon in monsters) mon.InstantDeath();
				};
			case eStageBonus.MonsterAllDamage:
				return () =>
				{
					var popPos = BonusItemBox.transform.position;
					this.App.ShowPopMsg("Bomb!", 15, new Color(0.85f, 0.7f, 0.5f), popPos, UIPopupMsgElement.eMoveType.Up, 1.0f, 1.0f);
					App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_BonusItem_MonsterAllDamage");
					var monsters = new List<Monster>(CommonResources.CurrentMonsters);
					foreach (var mon in monsters)
					{
						// Damage is a quarter of current HP with a floor of 1, so a monster at 2
						// HP still takes 1. The hit point is moved from the monster's center
						// toward the box by its BoundRange, placing it on the side that faces the
						// box.
						var damage = Mathf.Max(1.0f, mon.CurrentHP * 0.25f);
						var monPos = (Vector2)mon.transform.position;
						var inBoundpos = monPos;
						inBoundpos += ((Vector2)popPos - monPos).normalized * mon.BoundRange;
						mon.SetDamage(damage, false, inBoundpos);
					}
				};
			case eStageBonus.MonsterStop:
				return () =>
				{
					this.App.ShowPopMsg("Freeze!", 13, new Color(0.5f, 0.75f, 1.0f), BonusItemBox.transform.position, UIPopupMsgElement.eMoveType.Stop, 0.65f, 1.0f);
					App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_BonusItem_MonsterStop");
					var monsters = CommonResources.CurrentMonsters;
					// Freezes each monster and stops the map scroll by setting the stage move
					// speed to zero.
					foreach (var mon in monsters) mon.SetFreeze();
					this.bind.StageMove.MoveSpeed = 0f;
				};
		}

		return null;
	}

	#region bonusItem helper
	/// <summary>
	/// Ends the attack buff by restoring the multiplier to 1 and hiding its slider panel; with the
	/// panel hidden, bonusBuffTimer stops checking it. Registered in bonusBuffFinishAction and also
	/// run by gotoLobby.
	/// </summary>
	void stopAttackBuff()
	{
		CommonResources.StageItemBonusAttackRatio = 1.0f;

		var uiSlider = this.bind.BonusAtkSlider;
		var uiSliderParent = uiSlider.transform.parent.gameObject;

		uiSliderParent.SetActive(false);
	}

	/// <summary>
	/// Speed counterpart of stopAttackBuff: restores the multiplier to 1 and hides the panel, which
	/// ends tracking in bonusBuffTimer.
	/// </summary>
	void stopSpeedBuff()
	{
		CommonResources.StageItemBonusSpeedRatio = 1.0f;

		var uiSliderParent = this.bind.BonusSpdSlider.transform.parent.gameObject;

		uiSliderParent.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Wraps an action in a cold observable. Each subscription runs the action, emits one Unit and
	/// completes, and the returned disposable does nothing.
	/// </summary>
	IObservable<Unit> makeStream(System.Action action)
	{
		return Observable.Create<Unit>(observer =>
		{
			action();
			observer.OnNext(Unit.Default);
			observer.OnCompleted();
			return Disposable.Create(() => { });
		});
	}

	#region Common Process
	/// <summary>
	/// Resets CommonResources and connects its battle-wide events to this page; prepareGameData
	/// calls it before the first stage is built.
	/// </summary>
	protected void commonBattleInitialize()
	{
		CommonResources.Initialize();

		// Mirrors the enqueue and dequeue events into waitQueue. These two subscriptions last
		// until the page is disposed, while the clear and game-over ones below are cut by
		// clearBattlePage.
		var waitQueueChecker = CommonResources.OnWaitEnqueue.Subscribe(obj =>
		{
			this.waitQueue.Add(obj);
		});

		var waitQueueRemover = CommonResources.OnWaitDequeue.Subscribe(obj =>
		{
			this.waitQueue.Remove(obj);
		});

		OnDisposed.SubscribeOnce(waitQueueChecker);
		OnDisposed.SubscribeOnce(waitQueueRemover);

		var clearSubscriber = CommonResources.OnStageClear.Subscribe(onStageClear);
		var gameoverSubscriber = CommonResources.OnGameOver.Subscribe(onGameOver);

		cancelSubscribeList.Add(clearSubscriber);
		cancelSubscribeList.Add(gameoverSubscriber);

		currentState = eStageState.Init;
	}

	protected virtual void selectStartBGM()
	{
		// Random.Range with ints excludes the max, so up to stage 50 this picks Battle_01 or
		// Battle_02 and later Battle_01 to Battle_04; the format pads the number to two digits.
		if (stage <= 50)
			this.App.Sound.Bgm.Change("Battle_" + string.Format("{0:0#}", UnityEngine.Random.Range(1, 3)));
		else
			this.App.Sound.Bgm.Change("Battle_" + string.Format("{0:0#}", UnityEngine.Random.Range(1, 5))); // 배경음악 랜덤
	}

	protected virtual void createMapObj()
	{
		stageObjDic = this.App.StageElements.GetStageObjDic();
		// Stages 1–50 use map 1, 51–100 use map 51, and above 100 the first stage of the hundred:
		// stage 250 gives (249 / 100) * 100 + 1 = 201, stage 200 gives 101. That key must exist in
		// the dictionary.
		var mapID = stage > 100 ? (((stage - 1) / 100) * 100) + 1 : (stage > 50 ? 51 : 1);
		this.bind.StageMove.CreateStageObj(stageObjDic[mapID]);
		this.bind.StageMove.CurrentMapID = mapID;
	}

	/// <summary>
	/// Occupancy of the 7×7 waiting grid, indexed [column, row]: the ZombieID of the group in each
	/// cell, or -1 when the cell is empty. Written by createZombies, refreshRemainReadyZombieCount
	/// and standInLineZombieSpawn.
	/// </summary>
	int[,] zomSpawnPosID = new int[7, 7];
	/// <summary>
	/// World position of each grid cell, filled in by assignZombieSpawnPos.
	/// </summary>
	Vector2[,] zomSpawnPos = new Vector2[7, 7];
	/// <summary>
	/// Offset that places a group's count text just below its zombie.
	/// </summary>
	readonly Vector3 countTextAddPos = new Vector3(0f, -0.05f, 0f);
	/// <summary>
	/// Fills in the grid positions and marks every cell empty. Row 0 sits at ZombieSpawnArea.w and
	/// each later row is 1.9 units lower. Alternating between decrementing addXToSignP and
	/// incrementing addXToSignM gives columns 0 to 6 the offsets 0, 1, −1, 2, −2, 3, −3 intervals,
	/// so the first groups placed stand in the middle and later ones fan outward.
	/// </summary>
	protected virtual void assignZombieSpawnPos()
	{
		// Width of the spawn area taken from its x and y components; six intervals span the seven
		// column points.
		var areaX = -CommonResources.ZombieSpawnArea.x + CommonResources.ZombieSpawnArea.y;

		var posXInteval = areaX / 6; // 0 1 2 3 4 5 6 지점
		var posYInteval = 1.9f;
		const float startX = 0f;
		var startY = CommonResources.ZombieSpawnArea.w;

		bool sign = true;
		int addXToSignP = 1;
		int addXToSignM = 0;

		for (int y = 0; y < 7; y++)
		{
			for (int x = 0; x < 7; x++)
			{
				zomSpawnPosID[x, y] = -1; // -1은 빈공간이다.

				int addX = 0;

				if (sign)
				{
					addXToSignP--;
					addX = addXToSignP;
				}

				else
				{
					addXToSignM++;
					addX = addXToSignM;
				}

				sign = !sign;

                zomSpawnPos[x, y] = new Vector2(startX + (addX * posXInteval), startY - (y * posYInteval));
			}
			// The counters reset for each row, so every row uses the same column order.
			addXToSignP = 1;
			addXToSignM = 0;
			sign = true;
		}
	}

	/// <summary>
	/// Clears per-stage bookkeeping; createZombies rebuilds the type dictionaries right after.
	/// </summary>
	protected virtual void clearInfo()
	{
		this.waitQueue.Clear();
		this.TypeCountTextDic.Clear();
		this.TypeMaxCountDic.Clear();
		this.TypeReadyCountDic.Clear();
	}

	/// <summary>
	/// Creates one zombie for each user zombie that is not dispatched, counts them per ZombieID,
	/// then places each ID group on a single grid cell. Sorting by ID keeps each group contiguous,
	/// which the placement loop relies on: it puts one zombie in the next cell in row-major order,
	/// moves every following zombie with the same ID onto that cell and skips past them. Example:
	/// IDs 3, 3, 5 put both 3s on cell (0,0) labelled x2 and the 5 on cell (1,0) labelled x1.
	/// </summary>
	protected virtual void createZombies()
	{
		var userZombies = App.GetUserZombies();
		zombieParent = App.SetZombieParent(new GameObject("Zombie Parent"));
		zombieParent.transform.parent = bind.transform;
		currentZombies = new List<Zombie>();
		for (int i = 0; i < userZombies.Count; ++i)
		{
			if (userZombies[i].LobbyData.IsDispatched)
				continue;

			var zombieData = userZombies[i];
			var zombieObj = GameObject.Instantiate(zombieData.Prefab);
			zombieObj.transform.parent = zombieParent.transform;
			var zombieScript = zombieObj.GetComponent<Zombie>();
			zombieScript.SetZombieStatus(zombieData, eScene.Battle);

			zombieScript.SetZombieFirmUpStatus(this.App.GameData.BattleStatusDic);

			// Each zombie receives stage-phase changes and keeps the canceler so it can release
			// its own subscription.
			var canceler = this.OnAirStageState.Subscribe(zombieScript.OnStageChange);
			zombieScript.RegistSubscribeCanceler(canceler);

			currentZombies.Add(zombieScript);

			var zombieID = zombieScript.ZombieID;
			// One count text per ID, created the first time the ID appears; later zombies with the
			// same ID only raise the group size.
			if (!this.TypeCountTextDic.ContainsKey(zombieID))
			{
				var zombieTextObj = GameObject.Instantiate(this.App.FXElements.ZombieInfoText.gameObject);

				zombieTextObj.transform.parent = zombieParent.transform;

				this.TypeCountTextDic.Add(zombieID, zombieTextObj.GetComponent<UITextMeshShadow>());
				this.TypeMaxCountDic.Add(zombieID, 1);
				this.TypeReadyCountDic.Add(zombieID, 0);
			}
			else
			{
				this.TypeMaxCountDic[zombieID]++;
			}
		}

		currentZombies.Sort((zom1, zom2) => { return zom1.ZombieID.CompareTo(zom2.ZombieID); });

		int x = 0; int y = 0;
		for (int i = 0; i < currentZombies.Count; ++i)
		{
			currentZombies[i].transform.position = zomSpawnPos[x, y];
			currentZombies[i].transform.rotation = Quaternion.Euler(0, 0, 0);

			var zombieID = currentZombies[i].ZombieID;

			zomSpawnPosID[x, y] = zombieID;
			currentZombies[i].SpawnCoord = new int[] { x, y };

			this.TypeCountTextDic[zombieID].transform.position = currentZombies[i].BottomPos + countTextAddPos;
			// Every zombie in a group starts out waiting, so the ready count begins at the group
			// size.
			this.TypeReadyCountDic[zombieID] = TypeMaxCountDic[zombieID];
			this.TypeCountTextDic[zombieID].Text = string.Format("x{0}", TypeMaxCountDic[zombieID]);
			this.TypeCountTextDic[zombieID].FontSize = 50;
			this.TypeCountTextDic[zombieID].gameObject.SetActive(true);

			for (int k = i + 1; k < currentZombies.Count; ++k)
			{
				if (zombieID == currentZombies[k].ZombieID)
				{
					currentZombies[k].transform.position = zomSpawnPos[x, y];
					currentZombies[k].SpawnCoord = new int[] { x, y };
					i = k;
				}
				else
					break;
			}

			x++;
			if (x == 7)
			{
				x = 0;
				y++;
			}
		}

		CommonResources.SetZombies(currentZombies);
	}

	/// <summary>
	/// Creates the stage's monsters under a fresh monsterParent, subscribes each to the stage phase
	/// and registers the list with CommonResources. Boss stages arrive here with the stage ID
	/// offset by 100000. The returned status list is used by the boss opening, which reads its
	/// first entry for the alert and the music.
	/// </summary>
	protected virtual List<MonsterStatus> createMonsters(int stageID)
	{
		var monsters = App.GetStageMonsters(stageID);
		monsterParent = new GameObject("Monster Parent");
		monsterParent.transform.parent = bind.transform;

		var monScriptList = new List<Monster>();

		for (int i = 0; i < monsters.Count; ++i)
		{
			var monData = monsters[i];
			var monObj = GameObject.Instantiate(monData.Prefab);
			monObj.transform.parent = monsterParent.transform;
			var monManager = monObj.GetComponent<Monster>();
			monManager.SetMonsterStatus(monData);
			monManager.SetMonsterFirmUpStatue(this.App.GameData.BattleStatusDic);

			var canceler = this.OnAirStageState.Subscribe(monManager.OnStageChange);
			monManager.RegistSubscribeCanceler(canceler);

			monScriptList.Add(monManager);
		}

		CommonResources.SetNewMonsters(monScriptList);

		return monsters;
	}

	protected GameObject monsterParent;
	GameObject zombieParent;

	/// <summary>
	/// Swaps in a new map when a normal stage number is a key of stageObjDic and differs from the
	/// current map ID, and switches to a random track from Battle_01 to Battle_07.
	/// </summary>
	protected virtual void setMapObj()
	{
		if (!isBossStage && bind.StageMove.CurrentMapID != stage && stageObjDic.ContainsKey(stage))
		{
			bind.StageMove.ReplaceStageObj(stageObjDic[stage]);
			this.App.Sound.Bgm.Change("Battle_" + string.Format("{0:0#}", UnityEngine.Random.Range(1, 8)), 1.0f, true);
		}
	}

	/// <summary>
	/// Rolls for a bonus box on each normal stage after the first, with a chance of
	/// BonusItemPercent scaled by the BonusBoxPercent status. It needs monsterParent and the
	/// current monsters, so it runs after createMonsters. BonusItemBox is reset to null first, so
	/// the tap handler skips the box check on stages without one.
	/// </summary>
	protected void createBonusItemBox()
	{
		BonusItemBox = null;
		if (stage == 1) return;
		// 보너스 상자 출현
		var percent = UnityEngine.Random.value;
		var itemPer = this.App.GameData.BonusItemPercent * this.App.GameData.BattleStatusDic[eBattleStatus.BonusBoxPercent];

		if (!isBossStage && percent < itemPer)
		{
			var sum = this.App.GameData.BonusItemChanceSum;
			// Weighted pick: rand lies in [0, sum], the keys are put in random order, and the
			// first key whose running total of weights reaches rand wins. Example: weights A = 2
			// and B = 3 with rand 2.5; the order B, A picks B at 3, and the order A, B passes A at
			// 2 and picks B at 5.
			var rand = UnityEngine.Random.value * sum;
			var ratio = 0.0f;

			var stageElements = App.Instance.StageElements;

			var bonusItemPercentList = this.App.GameData.BonusItemPercentDic;
			var itemBoxOrigin = stageElements.StageItemBox;
			var itemBoxObj = UnityEngine.GameObject.Instantiate(itemBoxOrigin);
			itemBoxObj.transform.parent = bind.transform;
			BonusItemBox = itemBoxObj.GetComponent<StageBonusItem>();
			BonusItemBox.IsEnable = true;

			var bonusItemPercentListkeys = new List<eStageBonus>(bonusItemPercentList.Keys);

			// The comparer returns −1, 0 or 1 at random to shuffle the keys.
			bonusItemPercentListkeys.Sort((item1, item2) =>
			{
				return UnityEngine.Random.Range(-1, 2);
			});

			foreach (var item in bonusItemPercentListkeys)
			{
				ratio += bonusItemPercentList[item];
				if (rand <= ratio)
				{
					var itemOrigin = stageElements.GetStageBonusItem(item);
					var itemObj = UnityEngine.GameObject.Instantiate(itemOrigin);
					var fxDestroySelf = itemObj.GetComponent<FXDestroySelf>();

					BonusItemBox.Initialize(fxDestroySelf, getBonusItemAction(item), item);
					this.bonusBoxType = item;
					if (item == eStageBonus.GodofGold)
					{
						var randomMonster = CommonResources.GetRandomMonster();
						// GodofGold pays 50 times a random monster's kill reward; Gold pays 10
						// times.
						BonusItemGold = randomMonster.KillReward * 50;
					}
					else if (item == eStageBonus.Gold)
					{
						var randomMonster = CommonResources.GetRandomMonster();
						BonusItemGold = randomMonster.KillReward * 10;
					}

					// Parenting the box and its item under monsterParent lets pawnDestroy remove
					// them along with the monsters.
					BonusItemBox.transform.parent = monsterParent.transform;
					itemObj.transform.parent = monsterParent.transform;

					break;
				}
			}

			// The box moves at 1.375× until the stage reaches Finish; from then on its ratio grows
			// by 4 per second, and this subscription cancels itself after that first Finish.
			BonusItemBox.MoveSpeedRatio = 1.375f;
			Action changeMoveSpeed = null;
			changeMoveSpeed = OnAirStageState.Subscribe(s =>
			{
				if (s == eStageState.Finish)
				{
					BonusItemBox.UpdateAsObservable().Subscribe(_ =>
					{
						BonusItemBox.MoveSpeedRatio += Time.deltaTime * 4f;
					});
					changeMoveSpeed();
				}
			});
		}
	}

	/// <summary>
	/// Hides every zombie of an ID group except the first, so each cell shows one zombie;
	/// refreshRemainReadyZombieCount shows the next one after each launch. It relies on the same
	/// contiguous ID groups as createZombies.
	/// </summary>
	protected virtual void cleanSpawnedZombie()
	{
		for (int i = 0; i < currentZombies.Count; ++i)
		{
			var zombieID = currentZombies[i].ZombieID;

			for (int k = i + 1; k < currentZombies.Count; ++k)
			{
				if (zombieID == currentZombies[k].ZombieID)
				{
					currentZombies[k].gameObject.SetActive(false);
					i = k;
				}
				else
					break;
			}

		}
	}

	/// <summary>
	/// Opens the Watch phase, which enables tap and auto launches, and starts the coroutine that
	/// moves waiting groups forward.
	/// </summary>
	protected virtual void stageStart()
	{
		currentState = eStageState.Watch;
		stageStateMIC.Say(currentState);
		standInSpawnCancel = Observable.FromMicroCoroutine(standInLineZombieSpawn).Subscribe();
	}

	protected bool isBossStage = false;
	/// <summary>
	/// Optional wandering character spawned by initializeNewStage; the tap handler swallows taps
	/// inside its bounds.
	/// </summary>
	BossJosajang BossJo = null;
	/// <summary>
	/// Plays the stage opening and then calls stageStart. A normal stage only runs the curtain. A
	/// boss stage runs the boss curtain, then starts the alert text and a beep timer side by side.
	/// When the alert ends it releases the boss monsters, restores the exit button and the back
	/// key, and starts the stage; when the timer ends the music switches to the boss track, or to
	/// Title on a showdown stage.
	/// </summary>
	protected virtual void startStageOpening(List<MonsterStatus> stageMonsters)
	{
		if (!isBossStage)
		{
			IDisposable openFX = null;
			openFX = Observable.FromMicroCoroutine(this.bind.CurtainFX.StageOpening).Subscribe(next =>
			{
				// Removing before disposing keeps oneTimeObservers limited to sequences that are
				// still pending.
				this.oneTimeObservers.Remove(openFX);
				openFX.Dispose();
				stageStart();
			});
			this.oneTimeObservers.Add(openFX);
		}
		else
		{
			this.App.Sound.Bgm.Pause(0.8f); // 오프닝 한번 켜지고 끈다
			IDisposable openFX = null;
			openFX = Observable.FromMicroCoroutine(this.bind.CurtainFX.BossStageOpening).Subscribe(next =>
			{
				this.oneTimeObservers.Remove(openFX);
				openFX.Dispose();

				this.bind.ExitGameBttn.gameObject.SetActive(false);
				// Back-key requests are counted; this increment is balanced by the decrement when
				// the alert ends.
				this.App.RequestWaitBackkey++;

				this.bind.BossAlert.SetBossId(stageMonsters[0].ID);
				// The map's special state 0 is set now, and state 1 follows on the alert's
				// zoom-out.
				this.bind.BossAlert.OnZoomOut.SubscribeOnce(() =>
				{
					this.bind.StageMove.DoSomethingSpecialToMap(1);
				});
				this.bind.StageMove.DoSomethingSpecialToMap(0);

				IDisposable alertFX = null;
				alertFX = Observable.FromCoroutine(this.bind.BossAlert.PlayAlertText).Subscribe(_ =>
				{
					this.oneTimeObservers.Remove(alertFX);
					alertFX.Dispose();
					foreach (var mon in CommonResources.CurrentMonsters)
					{
						if (CommonResources.IsBossID(mon.MonsterID))
							mon.bossStageAlertFinish();
					}

					this.bind.ExitGameBttn.gameObject.SetActive(true);
					this.App.RequestWaitBackkey--;

					stageStart();
				});
				this.oneTimeObservers.Add(alertFX);

				this.App.Sound.Fx.Play(eSFXType.UI, "UI_BossAlertBeep");

				IDisposable alertSFX = null;
				alertSFX = Observable.FromCoroutine(this.spendTimeToBeepSfxFinish).Subscribe(_ =>
				{
					this.oneTimeObservers.Remove(alertSFX);
					alertSFX.Dispose();
					if (CommonResources.IsShowdownStage)
					{
						this.App.Sound.Bgm.Change("Title", 0f, true);
					}
					else
					{
						var bgmName = CommonResources.GetBossBgmName(stageMonsters[0].ID);
						this.App.Sound.Bgm.Change(bgmName, 0f, true);
					}
				});
				this.oneTimeObservers.Add(alertSFX);

			});
			this.oneTimeObservers.Add(openFX);
		}
	}

	protected void onStageClear()
	{
		this.bind.Launcher.OnStageFinish();
		this.currentState = eStageState.Finish;
		stageStateMIC.Say(currentState);
		this.standInSpawnCancel.Dispose();

		if (!isBossStage)
		{
			stageClosing();
		}
		else
		{
			IDisposable clearFX = null;
			clearFX = Observable.FromCoroutine(this.bind.BossClear.PlayBossClearText).Subscribe(_ =>
			{
				this.oneTimeObservers.Remove(clearFX);
				clearFX.Dispose();
				this.bind.BossClear.InActiveStageClearText();
				this.bind.StageMove.DoSomethingSpecialToMap(2);
				stageClosing();
			});
			this.oneTimeObservers.Add(clearFX);
		}
	}
	/// <summary>
	/// Stage 900 ends the run differently once boss 2010 has been killed at least once. On the boss
	/// stage with exactly one kill, the closing curtain plays, clearBattlePage(true) applies the
	/// rewards, the data is saved and EndingPage opens. Any other stage 900 clear in that state
	/// shows the completion window, whose exit goes to the lobby. Every other case takes the normal
	/// chain: wait for pending effects, advance the stage info, close the curtain, destroy the
	/// pawns, broadcast Closing and build the next stage.
	/// </summary>
	protected virtual void stageClosing()
	{
		if (stage == 900)
		{
			var isShowdown = this.App.UserProperty.MonsterKillCountDic[2010] > 0;
			if (isShowdown)
			{
				if (isBossStage && this.App.UserProperty.MonsterKillCountDic[2010] == 1)
				{
					IDisposable waitClose = null;
					waitClose = Observable.FromCoroutine(this.waitForStageClosing).Subscribe(_ =>
					{
						this.oneTimeObservers.Remove(waitClose);
						waitClose.Dispose();
						IDisposable closeFX = null;
						closeFX = Observable.FromMicroCoroutine(this.bind.CurtainFX.StageClosing).Subscribe(next =>
						{
							if (this.App.UserProperty.AllowADBanner)
								this.App.ADs.Banner.Hide();

							this.oneTimeObservers.Remove(closeFX);
							closeFX.Dispose();

							this.clearBattlePage(true);
							this.App.UserProperty.SaveAllData(false);
							this.mainAsset.GetUnloadObservable().DoOnCompleted(() =>
							{
								this.App.RequestWaitBackkey++;
								this.App.Blocker.SetActive(false);
								new EndingPage(this.App);
							}).Subscribe();
						});
						this.oneTimeObservers.Add(closeFX);
					});
					this.oneTimeObservers.Add(waitClose);
					return;
				}
				else
				{
					this.App.Sound.Bgm.Pause();
					this.App.Sound.Fx.Play(eSFXType.Battle, "UI_ShowdownComplete");
					var gui = this.bind.ShowdownCompleteUI;

					IDisposable checkObj = null;
					// Plays the window's effect each time its active state changes during the
					// fade-in; the watcher is disposed once the fade completes.
					checkObj = gui.gameObject.ObserveEveryValueChanged(x => x.activeSelf).DistinctUntilChanged().Subscribe(turnOn =>
					{
						gui.UIFX.Play();
					});

					this.App.FadeInWindow(gui.gameObject, 16f, true).Subscribe(_ =>
					{
						this.App.BackKeyExecute.Push(
							gui.ExitButton.onClick.Invoke
						);

						checkObj.Dispose();

						// First().Repeat() subscribes again after each click, so the button keeps
						// working until the page is disposed.
						var exitButton = gui.ExitButton.OnClickAsObservable().First().Repeat().Subscribe(x =>
						{
							this.IsExitByTouch = true;
							gui.UIFX.Stop();
							this.App.Sound.Fx.Play(eSFXType.UI, "UI_Yes");
							this.gotoLobby();
						});

						this.OnDisposed.SubscribeOnce(exitButton.Dispose);
					});
					return;
				}
			}
		}
		// 토파즈엔딩 추가

		IDisposable waitFinalClear = null;
		waitFinalClear = Observable.FromCoroutine(waitForStageClosing).Subscribe(wait =>
		{
			this.oneTimeObservers.Remove(waitFinalClear);
			waitFinalClear.Dispose();
			// The stage info advances before the curtain closes, so initializeNewStage later
			// builds either the next stage or the boss version of this one.
			updateStageInfoFlag();
			IDisposable closeFX = null;
			closeFX = Observable.FromMicroCoroutine(this.bind.CurtainFX.StageClosing).Subscribe(next =>
			{
				this.oneTimeObservers.Remove(closeFX);
				closeFX.Dispose();
				IDisposable destroyDis = null;
				destroyDis = Observable.FromCoroutine(this.pawnDestroy).Subscribe(destroy =>
				{
					this.oneTimeObservers.Remove(destroyDis);
					destroyDis.Dispose();
					currentState = eStageState.Closing;
					stageStateMIC.Say(currentState);
					this.initializeNewStage();
				});
				this.oneTimeObservers.Add(destroyDis);
			});
			this.oneTimeObservers.Add(closeFX);
		});

		this.oneTimeObservers.Add(waitFinalClear);
	}

	/// <summary>
	/// Destroys all monsters, then all zombies, and each time waits frame by frame until the parent
	/// has no children and the parent itself compares equal to null, because Unity destroys objects
	/// at the end of a frame. It then collects garbage and waits 0.25 s on every fifth stage, 0.1 s
	/// otherwise.
	/// </summary>
	protected IEnumerator pawnDestroy()
	{
		int monObjCount = monsterParent.transform.childCount;

		for (int i = 0; i < monObjCount; ++i)
		{
			GameObject.Destroy(monsterParent.transform.GetChild(i).gameObject);
		}

		while (monObjCount > 0)
		{
			yield return null;
			monObjCount = monsterParent.transform.childCount;
		}

		GameObject.Destroy(this.monsterParent);

		// A destroyed UnityEngine.Object compares equal to null, so this loop ends once the
		// destroy has happened even though the field still holds the reference.
		while (this.monsterParent != null)
		{
			yield return null;
		}


		int zomObjCount = zombieParent.transform.childCount;

		for (int i = 0; i < zomObjCount; ++i)
		{
			GameObject.Destroy(zombieParent.transform.GetChild(i).gameObject);
		}

		while (zomObjCount > 0)
		{
			yield return null;
			zomObjCount = zombieParent.transform.childCount;
		}

		GameObject.Destroy(this.zombieParent);


		while (this.zombieParent != null)
		{
			yield return null;
		}

		yield return null;
		GC.Collect();
		if (stage % 5 == 0)
		{
			yield return new WaitForSeconds(0.25f); // 가끔씩 멈추는 현상 해결
		}
		else
		{
			yield return new WaitForSeconds(0.1f); // 가끔씩 멈추는 현상 해결
		}
	}

	/// <summary>
	/// Input and the running coroutines are stopped first, so nothing launches while the game-over
	/// popup is shown.
	/// </summary>
	protected void onGameOver()
	{
		clearGameFunction();

		showGameOverPopup(); // 게임종료 팝업 출력 후 내용 초기화							  
	}

	/// <summary>
	/// Chooses what follows a clear. From a normal stage, a milestone that still needs its boss
	/// keeps the same number and sets isBossStage; any other stage adds one to the number. From a
	/// boss stage the number always goes up by one. Example: clearing stage 50 before its boss has
	/// been beaten leads to boss stage 50, then stage 51.
	/// </summary>
	protected virtual void updateStageInfoFlag()
	{
		if (!isBossStage)
		{
			if (isStageBeforeBoss())
			{
				isBossStage = true;
			}
			else
			{
				stage = stage + 1;
			}
		}
		else
		{
			// 보스가 1마리 죽은 상태라면 Showdown을 개방한다.
			var motherShipKillCount = this.App.UserProperty.MonsterKillCountDic[2001];
			// After the first kill of boss 2001 at stage 50, the showdown close cooldown is set to
			// now plus ShowdownOpenDuration.
			if (stage == 50 && motherShipKillCount == 1L)
			{
				this.App.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] = this.App.CurrentTime + this.App.GameData.ShowdownOpenDuration;
			}

			isBossStage = false;
			stage = stage + 1;
		}
	}

	/// <summary>
	/// Boss monster ID for each milestone stage, read by isStageBeforeBoss.
	/// </summary>
	Dictionary<int, int> stageBossID = new Dictionary<int, int> {
		{50, 2001},{100, 2002},{200, 2003},{300, 2004},{400, 2005},{500, 2006},{600, 2007},{700, 2008},{800, 2009},{900, 2010},
	};

	/// <summary>
	/// True only at milestone stages (50, then each hundred up to 900), and there only when the
	/// stage is at or beyond MaxClearedStage or its boss has never been killed. Replaying an
	/// earlier milestone whose boss is already dead skips the boss.
	/// </summary>
	bool isStageBeforeBoss()
	{
		if (stage == 50 || stage == 100 || stage == 200 || stage == 300 || stage == 400 || stage == 500 || stage == 600 || stage == 700 || stage == 800 || stage == 900)
		{
			//보스가 나와야 하는 스테이지일 때
			if (stage >= App.UserProperty.MaxClearedStage)
			{
				return true;
			}
			// 토파즈엔딩 추가
			var bossID = stageBossID[stage];
			if (App.UserProperty.MonsterKillCountDic[bossID] == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reports play time without the time spent in the background; 10 minutes since start with 2
	/// minutes away reports 8.
	/// </summary>
	protected void setBattleTime()
	{
		var currenttime = this.App.CurrentTime;
		var playTime = currenttime - startTime - leaveDuration;
		this.App.SetBattlePlayTime(playTime);
	}

	/// <summary>
	/// Shows the rewards and may offer a paid bonus: addGold is the popup gold times
	/// BattleAddGoldRewardRatio. The offer appears only when the user holds at least the stage's
	/// candy cost and addGold exceeds 10000. After the fade-in, back-key requests are reset, the
	/// back key maps to the game-over button, and a ten-second countdown to the lobby runs unless
	/// that button is pressed first.
	/// </summary>
	protected virtual void showGameOverPopup()
	{
		#region popUpUI 채우기...
		var gameOverUI = this.bind.GameOverUI;
		var pageApp = this.App;
		gameOverUI.GoldText.text = this.App.Lang.Gold(CommonResources.PopupGoldReward.Value);
		gameOverUI.GemText.text = string.Format("{0:#,##0}", CommonResources.PopupGemReward.Value);

		this.App.Sound.Bgm.Pause();
		this.App.Sound.Fx.Play(eSFXType.Battle, "UI_GameOver");

		var needCandyCount = App.GameData.GetCandyForBattleAddGold(this.stage);
		var ratio = this.App.GameData.BattleAddGoldRewardRatio;
		var addGold = (long)(CommonResources.PopupGoldReward.Value * ratio);
		if (this.App.UserProperty.Gem.Value >= needCandyCount && addGold > 10000)
		{
			gameOverUI.NeedCandyCount = needCandyCount;
			gameOverUI.CandyDiscript.text = string.Format(pageApp.Lang.Word(90020), pageApp.Lang.Gold(addGold, true));
			gameOverUI.CurrentCandyCountText.text = string.Format("{0:#,###}", this.App.UserProperty.Gem.Value);
		}

		gameOverUI.CandyObj.SetActive(this.App.UserProperty.Gem.Value >= needCandyCount && addGold > 10000);
		#endregion
		this.App.FadeInWindow(gameOverUI.gameObject, 16, true).Subscribe(_ =>
		{
			this.App.RequestWaitBackkey = 0;
			this.App.BackKeyExecute.Push(
				this.bind.GameOverUI.GameOverButton.onClick.Invoke
			);

			if (gameOverUI.CandyObj.activeSelf)
			{
				var yesButton = gameOverUI.CandyBttn.OnClickAsObservable().First().Subscribe(__ =>
				{
					// When ChangeGem returns false the offer stays visible and nothing is added;
					// First() has already ended this subscription, so the button does not respond
					// again.
					if (!this.App.ChangeGem(-needCandyCount))
						return;

					this.App.Sound.Fx.Play(eSFXType.UI, "Battle_BonusItem_Gold");
					CommonResources.PopupGoldReward.Value += addGold;
					gameOverUI.GoldText.text = this.App.Lang.Gold(CommonResources.PopupGoldReward.Value);
					this.App.ShowSplash(string.Format(this.App.Lang.Word(90022), this.App.Lang.Gold(addGold)));
					gameOverUI.CandyObj.SetActive(false);
				});

				this.OnDisposed.SubscribeOnce(yesButton.Dispose);
			}

			var gotoLobbyCountCancel = Observable.FromMicroCoroutine(gotoLobbyCountdown).Subscribe();
			this.OnDisposed.SubscribeOnce(gotoLobbyCountCancel.Dispose);

			var exitButton = this.bind.GameOverUI.GameOverButton.OnClickAsObservable().First().Subscribe(x =>
			{
				this.IsExitByTouch = true;
				gotoLobbyCountCancel.Dispose();
				this.App.Sound.Fx.Play(eSFXType.UI, "UI_Yes");
				this.App.FadeOutWindow(gameOverUI.gameObject, 30, true).Subscribe();
				this.gotoLobby();
			});

			this.OnDisposed.SubscribeOnce(exitButton.Dispose);
		});
	}

	/// <summary>
	/// Counts down ten seconds and then calls gotoLobby. The text shows the remaining time rounded,
	/// and in the last half second the button is disabled, so only the timeout reaches gotoLobby.
	/// </summary>
	protected IEnumerator gotoLobbyCountdown()
	{
		float Timer = 10;

		while (Timer > 0)
		{
			yield return null;
			Timer -= Time.deltaTime;
			this.bind.GameOverUI.Countdown.text = Timer.ToString("#0");

			if (Timer < 0.5f)
			{
				this.bind.GameOverUI.GameOverButton.enabled = false;
			}
		}

		gotoLobby();
	}

	/// <summary>
	/// Spreads the loading steps across frames: reset the shared state, read the requested start
	/// stage, pick the music and base map, lay out the spawn grid and build the first stage as a
	/// normal stage. battleLoading runs it.
	/// </summary>
	protected virtual IEnumerator prepareGameData()
	{
		commonBattleInitialize();
		yield return null;

		stage = this.App.GameData.RequestStartStage;
		selectStartBGM();
		createMapObj();
		assignZombieSpawnPos();
		CommonResources.isBossStage = false;
		isBossStage = CommonResources.isBossStage;
		yield return null;

		initializeNewStage();
		yield return null;
	}

	/// <summary>
	/// Builds a stage and starts its opening. The order matters: the type dictionaries are cleared
	/// before createZombies fills them again, and monsters must exist before the bonus box picks a
	/// random monster and parents itself under monsterParent. Boss stages read their data under
	/// stage + 100000.
	/// </summary>
	protected virtual void initializeNewStage()
	{
		clearInfo();
		createZombies();

		var stageID = stage;
		if (isBossStage)
			stageID += 100000;

		var stageMonsters = createMonsters(stageID);
		setMapObj();

		// The stage speed drives the map scroll and is also handed to the wandering character.
		var stageSpeed = this.App.GameData.StageDic[stageID].StageSpeed;
		bind.StageMove.MoveSpeed = stageSpeed;

		createBonusItemBox();

		currentState = eStageState.Ready;
		stageStateMIC.Say(currentState);
		bind.Launcher.OnStageReady();

		if (!isBossStage)
			bind.StageCount.text = StageCount.ToString();
		else
			bind.StageCount.text = "??";

		cleanSpawnedZombie();

		BossJo = null;
		// 2.5% chance on each normal stage past 50 once the tutorial value exceeds 50. The
		// character spawns six units left or right of center and four above the play center, then
		// walks to 90% of the fence on its side, three units lower. Its level is stage / 100
		// truncated with a floor of 1: stage 75 gives 1, stage 250 gives 2.
		const float bossJoChance = 0.025f;
		if (!isBossStage && UnityEngine.Random.value < bossJoChance && this.App.UserProperty.Tutorial > 50 && stage > 50)
		{
			var playCenter = CommonResources.PlayCenter;
			var playFence = CommonResources.PlayFence;
			var side = UnityEngine.Random.value < 0.5f ? 1 : -1;
			var spawnPos = new Vector2(side * 6f, playCenter.y + 4f);

			BossJo = BossJosajang.Spawn(spawnPos, monsterParent.transform);
			BossJo.IsWalk = true;
			BossJo.WannaGo = new Vector2(side * Mathf.Abs(playFence.x) * 0.9f, spawnPos.y - 3f);
			BossJo.IsStroll = true;
			BossJo.IsWalk = true;
			BossJo.StageMoveSpeed = stageSpeed;
			BossJo.Init(Mathf.Max(1, (int)(stage * 0.01f)));
		}

		startStageOpening(stageMonsters);
	}

	IEnumerator spendTimeToBeepSfxFinish()
	{
		yield return new WaitForSeconds(4.167f);
	}

	/// <summary>
	/// Waits for waitQueue to empty, giving up and clearing it after 5 s, and makes the whole wait
	/// last at least 0.66 s. Example: if the queue empties after 0.5 s, the remaining 0.16 s is
	/// waited afterwards; if the queue starts empty, the full 0.66 s is waited after one frame.
	/// </summary>
	protected IEnumerator waitForStageClosing()
	{
		float defaultCloseTime = 0.66f;
		float maxTime = 5f;
		float elapsed = 0f;

		while (waitQueue.Count > 0)
		{
			defaultCloseTime -= Time.deltaTime;
			elapsed += Time.deltaTime;

			if (elapsed > maxTime)
			{
				// Clearing the queue after 5 s makes the loop end even if some token is never
				// removed.
				waitQueue.Clear();
			}

			yield return null;
		}

		yield return null;

		if (defaultCloseTime > 0f)
		{
			yield return new WaitForSeconds(defaultCloseTime);
		}
	}
	#endregion

	#region Application Events
	/// <summary>
	/// On leaving the app mid-battle, blocks touches and, unless the page is already quitting,
	/// opens the exit dialog (normal or showdown) with its No button on the back key. The time is
	/// recorded so OnApplicationWakeUp can add the away time to leaveDuration.
	/// </summary>
	public override void OnApplicationFocusOut()
	{
		this.App.TouchBlockInBattle = true;

		if (!IsQuitProcess)
		{
			if (!CommonResources.IsShowdownStage)
			{
				this.bind.ExitGameUI.gameObject.SetActive(true);
				this.App.BackKeyExecute.Push(this.bind.ExitGameUI.No.onClick.Invoke);
			}
			else
			{
				this.bind.ShowdownExitGameUI.gameObject.SetActive(true);
				this.App.BackKeyExecute.Push(this.bind.ShowdownExitGameUI.No.onClick.Invoke);
			}
		}

		focusOutTime = this.App.CurrentTime;
	}

	/// <summary>
	/// Adds the time away to leaveDuration so setBattleTime leaves it out. When the page was
	/// already quitting, no dialog was opened on focus-out, so the app is resumed here.
	/// </summary>
	public override void OnApplicationWakeUp()
	{
		leaveDuration += this.App.CurrentTime - focusOutTime;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if (IsQuitProcess)
		{
			this.App.ResumeApp();
		}
	}
	#endregion

	#region Initialize
	/// <summary>
	/// Runs once the battle scene has loaded. initGuiBuffSlider creates bonusBuffFinishTimeDic,
	/// which the speed and attack bonus items write to. A boss kill on a normal boss stage raises
	/// MaxClearedStage to stage + 1 when it has not already passed that, capped at MaxNormalStage.
	/// </summary>
	protected virtual void initializeBattle()
	{
		initBaseSetting();
		CommonResources.IsShowdownStage = false;
		bind.StandChanger.SetSpriteToTank();
		initGuiBuffSlider();

		var bossKillCancel = CommonResources.OnBossKill.Subscribe(() =>
		{
			if (CommonResources.IsShowdownStage) return;
			if (!isBossStage) return;

			if (stage >= this.App.UserProperty.MaxClearedStage)
			{
				this.App.UserProperty.MaxClearedStage = stage + 1;
				if (this.App.UserProperty.MaxClearedStage > this.App.GameData.MaxNormalStage)
				{
					this.App.UserProperty.MaxClearedStage = this.App.GameData.MaxNormalStage;
				}
			}
		});
		OnDisposed.SubscribeOnce(bossKillCancel);
	}

	/// <summary>
	/// Binds the scene, widens the overlays by 10% on 3:4 screens, resets the time scale and start
	/// time, wires the GUI, then starts battleLoading. When loading completes, touch is unblocked,
	/// the tutorial may run, and auto attack starts if its UI is shown; bindGameGUI, which runs
	/// first, shows that UI only from account level 7.
	/// </summary>
	protected virtual void initBaseSetting()
	{
		bind = mainAsset.Bind;
		bind.UICanvas.worldCamera = this.App.MainCamera;
		this.App.SetUIRatio();

		if (PhoneInfo.ScreenType == eScreenType.Wide3_4)
		{
			for (int i = 0; i < bind.ScreenOverlay.Length; ++i)
			{
				var scale = bind.ScreenOverlay[i].localScale;
				scale.x *= 1.1f;
				bind.ScreenOverlay[i].localScale = scale;
			}
		}

		// Re-parents the pool root under the battle scene root.
		BattlePoolParent.parent = bind.transform;
		Time.timeScale = 1f;
		startTime = this.App.CurrentTime;

		bindGameGUI();

		var loadingCancel = Observable.FromCoroutine(battleLoading).Subscribe(_ =>
		{
			this.App.TouchBlockInBattle = false;
			if (this.App.UserProperty.Tutorial < 110)
			{
				this.App.Tutorial.RunTutorial();
			}

			if (bind.AutoAttackUI.gameObject.activeSelf)
			{
				autoAttackCancel = Observable.FromMicroCoroutine(autoAttackEvent).Subscribe();
			}
		});
		OnDisposed.SubscribeOnce(loadingCancel.Dispose);

		var buffTimerCancel = Observable.FromCoroutine(buffTimer).Subscribe();
		OnDisposed.SubscribeOnce(buffTimerCancel.Dispose);

		this.App.LoadingCurtain.OnLoadFXComplete = () =>
		{
			screenSetup();
		};
	}

	/// <summary>
	/// Runs when the loading curtain finishes. Initializes and shows the banner ad only when ads
	/// are allowed, the banner is not yet initialized and the network is available.
	/// </summary>
	protected void screenSetup()
	{
		if (this.App.UserProperty.AllowADBanner && !this.App.ADs.IsBannerInitialized && PhoneInfo.IsEnableNetwork)
		{
			var bannerCancel = Observable.FromMicroCoroutine(this.App.ADs.InitializeBannerAd).Subscribe(_ =>
			{
				if (this.App.ADs.IsBannerLoaded)
				{
					this.App.ADs.Banner.Show();
				}
			});
			OnDisposed.SubscribeOnce(bannerCancel.Dispose);
		}
	}

	/// <summary>
	/// Drives the loading curtain. It holds a back-key request during the load, sets progress to
	/// 0.5 and builds the game data and first stage, then sets 0.9. It records the gold and candy
	/// icon positions with z zeroed, zeroes the counters and starts adding looted gold and gems to
	/// the HUD, and finally hides the curtain effect at 1.
	/// </summary>
	protected IEnumerator battleLoading()
	{
		this.App.RequestWaitBackkey++;
		yield return null;

		this.App.TopBannerControl(bind.UICanvas, bind.TopBannerGuide);
		this.App.LoadingCurtain.Process = 0.5f;
		bind.CurtainFX.gameObject.SetActive(true);

		yield return prepareGameData();

		this.App.LoadingCurtain.Process = 0.9f;

		CommonResources.GoldIconPos = bind.GoldText.transform.position;
		CommonResources.GoldIconPos.z = 0f;
		CommonResources.CandyIconPos = bind.GemText.transform.position;
		CommonResources.CandyIconPos.z = 0f;

		bind.GoldText.text = string.Format("{0}", 0);
		bind.GemText.text = string.Format("{0}", 0);
		bind.GameOverUI.GoldText.text = string.Format("{0}", 0);
		bind.GameOverUI.GemText.text = string.Format("{0}", 0);

		var goldRefreshCancel = CommonResources.OnAddGold.Subscribe(gold =>
		{
			lootedGold += gold;
			bind.GoldText.text = this.App.Lang.Gold(lootedGold);
		});

		var gemRefreshCancel = CommonResources.OnAddGem.Subscribe(gem =>
		{
			lootedGem += gem;
			bind.GemText.text = string.Format("{0:#,###}", lootedGem);
		});

		OnDisposed.SubscribeOnce(goldRefreshCancel);
		OnDisposed.SubscribeOnce(gemRefreshCancel);

		yield return null;

		bind.CurtainFX.gameObject.SetActive(false);
		this.App.LoadingCurtain.Process = 1f;
		this.App.RequestWaitBackkey--;
	}
	#endregion

	#region UI_created_events
	/// <summary>
	/// Hides the dialogs, puts the exit button at the base of the back-key stack and subscribes all
	/// in-battle input. Repeat(First(...)) subscribes again after each event, so each handler fires
	/// once per click and keeps listening.
	/// </summary>
	void bindGameGUI()
	{
		bind.GameOverUI.gameObject.SetActive(false);
		bind.ExitGameUI.gameObject.SetActive(false);
		bind.ShowdownCompleteUI.gameObject.SetActive(false);

		App.BackKeyExecute.Push(
			this.bind.ExitGameBttn.onClick.Invoke
		);

		if (UnityEngine.Application.isEditor)
		{
			// Editor-only keys, active during Watch: K kills all monsters, B damages the boss, and
			// holding D damages all monsters every frame.
			var killAllKey = Observable.Repeat(Observable.First(Observable.Where(Observable.EveryUpdate(), _ => Input.GetKeyUp(KeyCode.K))));
			this.OnDisposed.SubscribeOnce(killAllKey.Subscribe(_ =>
			{
				if (currentState != eStageState.Watch) return;

				CommonResources.MonsterAllKill();
			}).Dispose);
			var bossAttackButton = Observable.Repeat(Observable.First(Observable.Where(Observable.EveryUpdate(), _ => Input.GetKeyDown(KeyCode.B))));
			this.OnDisposed.SubscribeOnce(bossAttackButton.Subscribe(_ =>
			{
				if (currentState != eStageState.Watch) return;

				CommonResources.MonsterBossDamage();
			}).Dispose);

			var monsterDamage = Observable.Repeat(Observable.First(Observable.Where(Observable.EveryUpdate(), _ => Input.GetKey(KeyCode.D))));
			this.OnDisposed.SubscribeOnce(monsterDamage.Subscribe(_ =>
			{
				if (currentState != eStageState.Watch) return;

				CommonResources.MonsterAllDamage();
			}).Dispose);
		}

		var exitBttnCancel = Observable.Repeat(Observable.First(this.bind.ExitGameBttn.OnClickAsObservable())).Subscribe(_ =>
		{
			this.App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
			this.App.TouchBlockInBattle = true;
			if (!CommonResources.IsShowdownStage)
			{
				this.App.FadeInWindow(this.bind.ExitGameUI.gameObject, 24, true).Subscribe(x =>
				{
					this.App.BackKeyExecute.Push(this.bind.ExitGameUI.No.onClick.Invoke);
				});
			}
			else
			{
				this.App.FadeInWindow(this.bind.ShowdownExitGameUI.gameObject, 24, true).Subscribe(x =>
				{
					this.App.BackKeyExecute.Push(this.bind.ShowdownExitGameUI.No.onClick.Invoke);
				});
			}
		});

		inGameButtonCancel.Add(exitBttnCancel);

		// Shared by both Yes buttons: resumes the app, records the play time, stops the battle
		// functions and leaves for the lobby.
		Action exitBattle = () =>
		{
			this.App.ResumeApp();
			this.App.Sound.Fx.Play(eSFXType.UI, "UI_Yes");
			var currenttime = this.App.CurrentTime;
			var playTime = currenttime - startTime;
			this.App.SetBattlePlayTime(playTime);
			this.bind.ExitGameUI.gameObject.SetActive(false);
			this.clearGameFunction();
			this.gotoLobby();
		};
		var exitBttnYesCancel = Observable.Repeat(Observable.First(this.bind.ExitGameUI.Yes.OnClickAsObservable())).Subscribe(yes =>
		{
			this.IsExitByTouch = true;
			exitBattle();
		});
		this.OnDisposed.SubscribeOnce(exitBttnYesCancel.Dispose);

		var exitBttnYesShowdownCancel = Observable.Repeat(Observable.First(this.bind.ShowdownExitGameUI.Yes.OnClickAsObservable())).Subscribe(yes =>
		{
			this.IsExitByTouch = true;
			exitBattle();
		});
		this.OnDisposed.SubscribeOnce(exitBttnYesShowdownCancel.Dispose);

		var exitBttnNoCancel = Observable.Repeat(Observable.First(this.bind.ExitGameUI.No.OnClickAsObservable())).Subscribe(no =>
		{
			this.App.ResumeApp();
			App.TouchBlockInBattle = false;
			App.Sound.Fx.Play(eSFXType.UI, "UI_No");
			bind.ExitGameUI.gameObject.SetActive(false);
			// backExecutorClearInBattle leaves only the exit button on the back-key stack, as it
			// was at start.
			backExecutorClearInBattle();
		});

		this.OnDisposed.SubscribeOnce(exitBttnNoCancel.Dispose);

		var exitBttnNoShowdownCancel = Observable.Repeat(Observable.First(this.bind.ShowdownExitGameUI.No.OnClickAsObservable())).Subscribe(no =>
		{
			this.App.ResumeApp();
			App.TouchBlockInBattle = false;
			App.Sound.Fx.Play(eSFXType.UI, "UI_No");
			bind.ShowdownExitGameUI.gameObject.SetActive(false);
			backExecutorClearInBattle();
		});

		this.OnDisposed.SubscribeOnce(exitBttnNoShowdownCancel.Dispose);

		// The auto attack UI exists only from account level 7; initBaseSetting starts
		// autoAttackEvent only when this UI is active.
		if (this.App.UserProperty.AccountLevel >= 7)
		{
			this.bind.AutoAttackUI.gameObject.SetActive(true);
			var autoAttackCancel = this.bind.AutoAttackUI.OnOffButton.OnClickAsObservable().Subscribe(_ =>
			{
				this.pauseAutoAttack = !pauseAutoAttack;
				if (!pauseAutoAttack)
				{
					this.App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
					bind.AutoAttackUI.OnImage.SetActive(true);
					bind.AutoAttackUI.OffImage.SetActive(false);
				}
				else
				{
					this.App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");
					bind.AutoAttackUI.OnImage.SetActive(false);
					bind.AutoAttackUI.OffImage.SetActive(true);
				}
			});

			this.OnDisposed.SubscribeOnce(autoAttackCancel.Dispose);
		}
		else
		{
			this.bind.AutoAttackUI.gameObject.SetActive(false);
		}

		// Per-frame tap handler, ignored while touch is blocked, during Ready or Closing, or while
		// a boss acts. It checks targets in order: taps on the wandering character are swallowed,
		// then the bonus box is checked, then zombies are launched, which needs Watch and a tap at
		// or below PlayFence.w.
		var monsterTapCancel = Observable.Where(Observable.EveryUpdate(), _ => Input.GetMouseButtonDown(0)).Subscribe(_ =>
		{
			if (this.App.TouchBlockInBattle)
				return;
			if (currentState == eStageState.Ready)
				return;
			if (currentState == eStageState.Closing)
				return;

			if (CommonResources.isBossActing)
				return;

			var mousePos = this.App.MainCamera.ScreenToWorldPoint(Input.mousePosition);
			mousePos.z = 0.0f;

			if (this.BossJo != null)
			{
				if (this.BossJo.IsInBound(mousePos))
				{
					return;
				}
			}

			if (BonusItemBox != null && this.BonusItemBox.IsEnable)
			{
				if (this.BonusItemBox.IsInBoundSize(mousePos))
				{
					this.BonusItemBox.IsEnable = false;
					// Outside Watch, a box whose effect targets monsters is sent off faster and
					// its effect never runs; other box types still take effect.
					if (currentState != eStageState.Watch)
					{
						if (this.bonusBoxType == eStageBonus.MonsterAllDamage || this.bonusBoxType == eStageBonus.MonsterAllDead || this.bonusBoxType == eStageBonus.MonsterStop)
						{
							this.BonusItemBox.MoveSpeedRatio += 6.5f;
							return;
						}
					}
					// The stage cannot close until the box's pick effect finishes and removes this
					// token.
					this.waitQueue.Add("BonusItemBox");
					this.BonusItemBox.OnPickedBox().Subscribe(fxFinish =>
					{
						this.waitQueue.Remove("BonusItemBox");
					});
					return;
				}
			}

			if (mousePos.y > CommonResources.PlayFence.w) return;
			if (currentState != eStageState.Watch) return;

			var launchCandidates = new List<Zombie>();

			foreach (var zombie in currentZombies)
			{
				if (zombie.CurrentState != ePawnState.Spawn)
					continue;

				// A tapped waiting zombie launches directly. Otherwise, waiting zombies above
				// ZombieSpawnArea.z become candidates and one is chosen at random; with no
				// candidates, the launcher overload without a zombie is used.
				// refreshRemainReadyZombieCount updates the group counts after each launch.
				if (zombie.IsInBoundSize(mousePos))
				{
					bind.Launcher.LaunchZombie(zombie, refreshRemainReadyZombieCount);
					return;
				}
				else if (zombie.transform.position.y > CommonResources.ZombieSpawnArea.z)
				{
					launchCandidates.Add(zombie);
				}
			}

			var candCount = launchCandidates.Count;

			if (candCount > 0)
			{
				var sel = UnityEngine.Random.Range(0, candCount);
				bind.Launcher.LaunchZombie(launchCandidates[sel], refreshRemainReadyZombieCount, false);
			}
			else bind.Launcher.LaunchZombie(refreshRemainReadyZombieCount);
		});

		inGameButtonCancel.Add(monsterTapCancel);
	}

	/// <summary>
	/// Launches the first waiting zombie in list order every period during Watch; the period is
	/// BaseAutoAttackTime times the AutoAttackTime status. Time accrues only while not paused and
	/// touch is not blocked, and it keeps accruing outside Watch, so a launch can come on the first
	/// Watch frame. The gauge shows elapsed / period. Runs until clearGameFunction disposes it.
	/// </summary>
	IEnumerator autoAttackEvent()
	{
		var autoAttackTime = this.App.GameData.BaseAutoAttackTime * App.GameData.BattleStatusDic[eBattleStatus.AutoAttackTime];
		float elapseTime = 0;
		float sliderTic = 1 / autoAttackTime;

		if (pauseAutoAttack)
		{
			bind.AutoAttackUI.OnImage.SetActive(false);
			bind.AutoAttackUI.OffImage.SetActive(true);
		}
		else
		{
			bind.AutoAttackUI.OnImage.SetActive(true);
			bind.AutoAttackUI.OffImage.SetActive(false);
		}

		while (true)
		{
			if (pauseAutoAttack == false && !App.TouchBlockInBattle)
			{
				elapseTime += Time.deltaTime;
				if (currentState == eStageState.Watch && elapseTime >= autoAttackTime)
				{
					elapseTime = 0;
					for (int i = 0; i < currentZombies.Count; ++i)
					{
						var z = currentZombies[i];
						if (z.CurrentState != ePawnState.Spawn)
							continue;

						bind.Launcher.LaunchZombie(z, refreshRemainReadyZombieCount, false);
						break;
					}
				}

				bind.AutoAttackUI.Gauge.value = elapseTime * sliderTic;
			}
			yield return null;
		}
	}

	void backExecutorClearInBattle()
	{
		App.BackKeyExecute.Clear();
		this.App.BackKeyExecute.Push(
			this.bind.ExitGameBttn.onClick.Invoke
		);
	}
	#endregion

	#region zombieSpawnTextEvent
	/// <summary>
	/// Zombies of the current stage sorted by ZombieID, so each ID group is contiguous.
	/// </summary>
	public List<Zombie> currentZombies { get; private set; }
	/// <summary>
	/// Per ZombieID: the count text, the group size and how many of the group are still waiting.
	/// </summary>
	protected Dictionary<int, UITextMeshShadow> TypeCountTextDic = new Dictionary<int, UITextMeshShadow>();
	protected Dictionary<int, int> TypeMaxCountDic = new Dictionary<int, int>();
	protected Dictionary<int, int> TypeReadyCountDic = new Dictionary<int, int>();

	/// <summary>
	/// Launcher callback after a launch, given the zombie's ID; negative IDs are ignored. While
	/// some of the group remain, it updates the count and shows the first zombie of that ID still
	/// in Spawn state, which cleanSpawnedZombie had hidden. When none remain, it hides the text and
	/// marks the group's cell empty, using the first zombie's SpawnCoord since the whole group
	/// shares it; that lets standInLineZombieSpawn move the groups behind it forward.
	/// </summary>
	protected void refreshRemainReadyZombieCount(int zomID)
	{
		if (zomID < 0) return;

		TypeReadyCountDic[zomID]--;
		if (TypeReadyCountDic[zomID] > 0)
		{
			TypeCountTextDic[zomID].Text = string.Format("x{0}", TypeReadyCountDic[zomID]);
			for (int i = 0; i < currentZombies.Count; i++)
			{
				if (currentZombies[i].CurrentState != ePawnState.Spawn) continue;

				if (zomID == currentZombies[i].ZombieID)
				{
					currentZombies[i].gameObject.SetActive(true);
					break;
				}
			}
		}
		else
		{
			TypeCountTextDic[zomID].gameObject.SetActive(false);

			for (int i = 0; i < currentZombies.Count; i++)
			{
				if (currentZombies[i].ZombieID == zomID)
				{
					var spawnCoord = currentZombies[i].SpawnCoord;
					zomSpawnPosID[spawnCoord[0], spawnCoord[1]] = -1;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Each frame during Watch, moves waiting groups one row forward when the cell in front is
	/// empty; row 0 has nothing in front. The first zombie of a group to see the empty cell claims
	/// it and frees its old cell, and the rest of the group, later in the list, find their own ID
	/// in front and just take the new coordinates. The second loop slides zombies up toward their
	/// cell's y at one unit per second, carrying the count text along.
	/// </summary>
	protected IEnumerator standInLineZombieSpawn()
	{
		while (true)
		{
			for (int i = 0; i < currentZombies.Count; ++i)
			{
				if (currentState != eStageState.Watch) continue;
				if (currentZombies[i].CurrentState != ePawnState.Spawn) continue;
				var coords = currentZombies[i].SpawnCoord;
				if (coords[1] == 0) continue; // 맨 앞줄에 있는 경우. 이 밑에서 걸림

				var x = coords[0];
				var y = coords[1];
				var downy = coords[1] - 1;
				var id = currentZombies[i].ZombieID;

				// 만약 가려는 곳이 비어있을 경우
				if (zomSpawnPosID[x, downy] == -1)
				{
					zomSpawnPosID[x, downy] = id; // 아이디를 해당 칸에 집어넣고 Coords를 변경한다.
					currentZombies[i].SpawnCoord = new int[] { x, downy };
					zomSpawnPosID[x, y] = -1; // 이전 자리에 있던 아이디를 목표소실(-1)로 변경

				}
				// 가려는 곳이 비어있지 않지만, 이전과 동일한 ID임
				else if (zomSpawnPosID[x, downy] == id)
				{
					currentZombies[i].SpawnCoord = new int[] { x, downy };
				}
			}

			for (int i = 0; i < currentZombies.Count; ++i)
			{
				if (currentState != eStageState.Watch) continue;
				if (currentZombies[i].CurrentState != ePawnState.Spawn) continue;

				var coords = currentZombies[i].SpawnCoord;
				var x = coords[0];
				var y = coords[1];
				var pos = zomSpawnPos[x, y];

				var cur = (Vector2)currentZombies[i].transform.position;
				var dis = pos.y - cur.y;
				if (dis > 0)
				{
					cur.y += Time.deltaTime;
					currentZombies[i].transform.position = cur;
					var zombieID = currentZombies[i].ZombieID;
					TypeCountTextDic[zombieID].transform.position = currentZombies[i].BottomPos + countTextAddPos;
				}
			}

			yield return null;
		}
	}
	#endregion

	#region GUI Events
	protected Dictionary<eStageBonus, float> bonusBuffSliderTicDic;
	Dictionary<eStageBonus, DateTime> bonusBuffFinishTimeDic;
	Dictionary<eStageBonus, Action> bonusBuffFinishAction;

	/// <summary>
	/// Sets up the attack and speed bonus buffs. Each slider tick is 1 / buff duration in seconds,
	/// so remaining seconds × tick gives the fill: 12 s left of 30 gives 0.4. End times start at
	/// DateTime.MinValue and the panels start hidden, so nothing is tracked until an item is
	/// picked. bonusBuffTimer runs for the page's lifetime.
	/// </summary>
	void initGuiBuffSlider()
	{
		this.bonusBuffSliderTicDic = new Dictionary<eStageBonus, float> {
			{eStageBonus.AttackUp, 1f / (float)(this.App.GameData.BonusItemAttackUpTime).TotalSeconds},
			{eStageBonus.MoveSpeedUp, 1f / (float)(this.App.GameData.BonusItemSpeedUpTime).TotalSeconds},
		};

		this.bonusBuffFinishTimeDic = new Dictionary<eStageBonus, DateTime>
		{
			{eStageBonus.AttackUp, DateTime.MinValue},
			{eStageBonus.MoveSpeedUp, DateTime.MinValue}
		};

		this.bonusBuffFinishAction = new Dictionary<eStageBonus, Action>
		{
			{eStageBonus.AttackUp, stopAttackBuff},
			{eStageBonus.MoveSpeedUp, stopSpeedBuff}
		};

		bind.BonusAtkSlider.transform.parent.gameObject.SetActive(false);
		bind.BonusSpdSlider.transform.parent.gameObject.SetActive(false);

		var bonusBuffTimerCancel = Observable.FromCoroutine(bonusBuffTimer).Subscribe();
		OnDisposed.SubscribeOnce(bonusBuffTimerCancel.Dispose);
	}

	/// <summary>
	/// Updates the sliders of the timed ad buffs once per second from their cool-time entries.
	/// setSlider skips panels that are already hidden and hides a panel whose buff has expired,
	/// returning false in both cases; the coroutine ends once all three are off. The tick table
	/// needs a CoolTimeADBuff entry for every eCoolTime value.
	/// </summary>
	IEnumerator buffTimer()
	{
		var sliderTicDic = new Dictionary<eCoolTime, float>();
		foreach (var item in Enum.GetValues(typeof(eCoolTime)))
		{
			var key = (eCoolTime)item;
			var realTime = App.GameData.CoolTimeADBuff[key].TotalSeconds;
			var ratio = 1 / (float)realTime;
			sliderTicDic.Add(key, ratio);
		}

		Func<Slider, eCoolTime, bool> setSlider = (slider, cool) =>
		{
			if (!slider.transform.parent.gameObject.activeSelf) return false;

			var realTimeSpan = App.UserProperty.CoolTimeDic[cool] - App.CurrentTime;
			if (realTimeSpan <= TimeSpan.Zero)
			{
				slider.transform.parent.gameObject.SetActive(false);
				return false;
			}
			var realTime = (float)realTimeSpan.TotalSeconds;

			var ratio = realTime * sliderTicDic[cool];

			slider.value = ratio;
			return true;
		};

		setSlider(bind.BuffGoldSlider, eCoolTime.ADGoldBuff);
		setSlider(bind.BuffAtkSlider, eCoolTime.ADAttBuff);
		setSlider(bind.BuffSpdSlider, eCoolTime.ADSpeedBuff);

		while (true)
		{
			yield return new WaitForSeconds(1f);

			var isGoldBuffOn = setSlider(bind.BuffGoldSlider, eCoolTime.ADGoldBuff);
			var isAtkBuffOn = setSlider(bind.BuffAtkSlider, eCoolTime.ADAttBuff);
			var isSpdBuffOn = setSlider(bind.BuffSpdSlider, eCoolTime.ADSpeedBuff);

			if (!isGoldBuffOn && !isAtkBuffOn && !isSpdBuffOn)
				break;
		}
	}

	/// <summary>
	/// Every 0.15 s refreshes the attack and speed sliders whose panels are visible. Once a buff's
	/// end time passes, its finish action restores the multiplier and hides the panel, which stops
	/// the checks until another item shows it again.
	/// </summary>
	IEnumerator bonusBuffTimer()
	{
		Action<Slider, eStageBonus> setSlider = (slider, bonus) =>
		{
			if (!slider.transform.parent.gameObject.activeSelf) return;

			var currentTime = App.CurrentTime;
			var endTime = bonusBuffFinishTimeDic[bonus];
			var remainTime = endTime - currentTime;

			if (remainTime <= TimeSpan.Zero)
			{
				bonusBuffFinishAction[bonus]();
				return;
			}

			var remainSeconds = (float)remainTime.TotalSeconds;
			var ratio = remainSeconds * bonusBuffSliderTicDic[bonus];
			slider.value = ratio;
		};

		while (true)
		{
			setSlider(bind.BonusAtkSlider, eStageBonus.AttackUp);
			setSlider(bind.BonusSpdSlider, eStageBonus.MoveSpeedUp);

			yield return new WaitForSeconds(0.15f);
		}
	}
	#endregion

	protected void clearGameFunction()
	{
		if (this.bind.AutoAttackUI.gameObject.activeSelf)
		{
			this.autoAttackCancel.Dispose();
		}

		if (this.standInSpawnCancel != null)
			this.standInSpawnCancel.Dispose();
		foreach (var button in this.inGameButtonCancel)
		{
			button.Dispose();
		}
		this.App.ApplyUserSetting();
	}

	/// <summary>
	/// Set when the player leaves through a button; in a device build, clearBattlePage requests an
	/// interstitial only in that case.
	/// </summary>
	protected bool IsExitByTouch = false;
	/// <summary>
	/// Set by gotoLobby; it makes focus-out skip the exit dialog and wake-up resume the app.
	/// </summary>
	protected bool IsQuitProcess = false;
	/// <summary>
	/// Starts leaving the battle: blocks input, records play time, marks the page as quitting,
	/// hides every dialog and plays the closing effect. When the effect ends, the bonus buffs are
	/// ended (outside showdown) and clearBattlePage applies the rewards and loads the lobby.
	/// </summary>
	protected void gotoLobby()
	{
		this.App.RequestWaitBackkey++;
		this.App.TouchBlockInBattle = true;
		setBattleTime();
		IsQuitProcess = true;
		bind.GameOverUI.gameObject.SetActive(false);
		bind.ExitGameUI.gameObject.SetActive(false);
		bind.ShowdownCompleteUI.gameObject.SetActive(false);
		bind.ShowdownExitGameUI.gameObject.SetActive(false);

		IDisposable closeFX = null;
		closeFX = Observable.FromMicroCoroutine(this.bind.BattleCloseFX.StageClosing).Subscribe(c =>
		{
			if (!CommonResources.IsShowdownStage)
			{
				foreach (var finish in this.bonusBuffFinishAction.Values)
				{
					finish();
				}

				this.bonusBoxFreezeCancel();
			}
			this.clearBattlePage();
		});
		OnDisposed.SubscribeOnce(closeFX.Dispose);
	}

	/// <summary>
	/// Defaults to a no-op, so gotoLobby can call it without a check.
	/// </summary>
	Action bonusBoxFreezeCancel = () => { };

	/// <summary>
	/// Cancels the stage broadcasts and any pending one-shot sequences, stops the game functions
	/// and applies the run's rewards: the gold and gems collected, plus EXP of gold × 0.00005
	/// (1,000,000 gold gives 50). Outside showdown, MaxClearedStage rises to the current stage,
	/// capped at MaxNormalStage, and the highest battle reward is kept. With isEnding the caller
	/// handles saving and the next page; otherwise the lobby loads, after an interstitial when a
	/// device build was exited by touch.
	/// </summary>
	void clearBattlePage(bool isEnding = false)
	{
		foreach (var subscriber in this.cancelSubscribeList)
		{
			subscriber();
		}

		foreach (var o in this.oneTimeObservers)
		{
			o.Dispose();
		}

		clearGameFunction();

		this.App.BackKeyExecute.Clear();

		var earnedGold = CommonResources.PopupGoldReward.Value;
		var earnedExp = earnedGold * 0.00005;
		this.App.UserProperty.EXP += earnedExp;
		this.App.UserProperty.StackedEXP += earnedExp;
		this.App.UserProperty.Gold.Value += earnedGold;
		this.App.UserProperty.Gem.Value += CommonResources.PopupGemReward.Value;
		// 토파즈엔딩 추가
		if (!CommonResources.IsShowdownStage && stage > App.UserProperty.MaxClearedStage)
		{
			App.UserProperty.MaxClearedStage = stage;
			if (App.UserProperty.MaxClearedStage > App.GameData.MaxNormalStage)
			{
				App.UserProperty.MaxClearedStage = App.GameData.MaxNormalStage;
			}
		}

		if (CommonResources.PopupGoldReward.Value > App.UserProperty.HighestBattleReward)
		{
			App.UserProperty.HighestBattleReward = CommonResources.PopupGoldReward.Value;
		}

		if (isEnding == true)
		{
			return;
		}

		if (UnityEngine.Application.isEditor)
		{
			loadLobby();
		}
		else
		{
			if (this.IsExitByTouch)
			{
				// 끝낸다고 touch했을 때만
				this.App.RequestInterstitialAD(stage, App.Intermezzo.EndBattle, () =>
				{
					loadLobby();
				});
			}
			else
			{
				// 자동으로 실패해서 로비로 돌아갈 때
				loadLobby();
			}
		}
	}

	/// <summary>
	/// Saves all data, unloads the battle scene, then resets back-key requests, hides the blocker
	/// and creates LobbyPage.
	/// </summary>
	void loadLobby()
	{
		this.App.UserProperty.SaveAllData();
		this.mainAsset.GetUnloadObservable().DoOnCompleted(() =>
		{
			this.App.RequestWaitBackkey = 0;
			this.App.Blocker.SetActive(false);
			new LobbyPage(this.App);
		}).Subscribe();
	}
}	//---class_end---
