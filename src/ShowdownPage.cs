/*
 * Runs the showdown variant of a battle through BattlePage hooks. prepareGameData sets up the map,
 * spawn points and start stage over several frames, then initializeNewStage builds the monsters
 * and opens each stage. Ordinary stages close by chaining coroutines into the next stage. A boss
 * stage, or a game over, shows a window that returns to the lobby on a tap or after a countdown.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

public class ShowdownPage : BattlePage
{
    public ShowdownPage(App app) : base(app)
    {
    }

    protected override void selectStartBGM()
    {
        App.Sound.Bgm.Change("ShowdownBattle");
    }

    protected override void createMapObj() // 每战斗阶段创建背景使用
    {
        var mapObj = App.StageElements.ShowdownMapObj;
        bind.StageMove.CreateStageObj(mapObj);
        bind.StageMove.CurrentMapID = -1;
    }

    protected override System.Collections.Generic.List<MonsterStatus> createMonsters(int stageID) // 怪物创建
    {
        // There is one MonsterStatus per monster, and each entry's Prefab is instantiated below in
        // list order.
        System.Collections.Generic.List<MonsterStatus> MonsterStatusData = App.GetShowdownMonsters(stageID);

        //怪物存放tree - 场景构成
        monsterParent = new GameObject("Monster Parent");
        // A fresh parent is created on every call and placed under the scene binding.
        monsterParent.transform.parent = bind.transform;

        var monScriptList = new System.Collections.Generic.List<Monster>();
        for (var i = 0; i < MonsterStatusData.Count; i++)
        {
            var MSVal = MonsterStatusData[i];
            var MonsterObj = UnityEngine.Object.Instantiate(MSVal.Prefab); // 创建预制
            MonsterObj.transform.parent = monsterParent.transform;
            var monster = MonsterObj.GetComponent<Monster>();
            monster.SetMonsterStatus(MSVal);
            monster.SetMonsterFirmUpStatue(App.GameData.BattleStatusDic); // 增加初期设置
            // Each monster follows stage state changes, and the monster keeps the canceler so it
            // can end this subscription itself.
            var canceler = OnAirStageState.Subscribe(monster.OnStageChange);
            monster.RegistSubscribeCanceler(canceler);
            monScriptList.Add(monster);
        }
        CommonResources.SetNewMonsters(monScriptList);
        return MonsterStatusData;
    }

    protected override void stageClosing()
    {
        if (isBossStage)
        {
            // 需要演出时 
            //1. 音效作动
            App.Sound.Bgm.Pause();

            // 播放Complete效果音
            App.Sound.Fx.Play(eSFXType.UI, "UI_ShowdownComplete");
            // 2-1. 展示演出UI
            var gui = bind.ShowdownCompleteUI;

            // Plays the window's effect whenever its active flag is seen to change; this is
            // disposed once the fade-in completes.
            var checkObj = gui.gameObject.ObserveEveryValueChanged(x => x.activeSelf)
            .DistinctUntilChanged()
            .Subscribe(turnOn =>
            {
                gui.UIFX.Play();
            });

            clearGameFunction();

            // After the window has faded in, the back key, a ten-second countdown and the exit
            // button all lead to gotoLobby.
            App.FadeInWindow(gui.gameObject, 16).Subscribe(a =>
            {
                // The back key does the same as the exit button.
                App.BackKeyExecute.Push(gui.ExitButton.onClick.Invoke);

                checkObj.Dispose();

                var gotoLobbyCountCancel = Observable
                 .FromMicroCoroutine(gotoLobbyCountdownByShowdownComplete)
                 .Subscribe();

                OnDisposed.SubscribeOnce(gotoLobbyCountCancel.Dispose);

                // First().Repeat() handles each click in turn, and a tap disposes the countdown so
                // it cannot also call gotoLobby.
                var cancel = gui.ExitButton
                .OnClickAsObservable()
                .First()
                .Repeat()
                .Subscribe(x =>
                {
                    IsExitByTouch = true;
                    gotoLobbyCountCancel.Dispose();
                    gui.UIFX.Stop();
                    App.Sound.Fx.Play(eSFXType.UI, "UI_Yes");
                    gotoLobby();
                });

                OnDisposed.SubscribeOnce(cancel.Dispose);
            });
        }
        else
        {
            // 不需要演出时
            IDisposable wait = null;

            // The steps run in sequence: wait, advance the stage flag, play the curtain effect,
            // destroy pawns, then open the next stage. Each disposable sits in oneTimeObservers
            // while it is pending and is removed and disposed when its step emits. This lets the
            // page cancel whichever step is in flight, and declaring each variable first lets its
            // callback refer to its own subscription.
            wait = Observable.FromCoroutine(waitForStageClosing).Subscribe(_ =>
            {
                oneTimeObservers.Remove(wait);
                wait.Dispose();

                updateStageInfoFlag();

                IDisposable closeFX = null;
                closeFX = Observable.FromMicroCoroutine(bind.CurtainFX.StageClosing)
                 .Subscribe(next =>
                 {
                     oneTimeObservers.Remove(closeFX);
                     closeFX.Dispose();

                     IDisposable destroyDis = null;

                     destroyDis = Observable.FromMicroCoroutine(pawnDestroy)
                     .Subscribe(destroy =>
                     {
                         oneTimeObservers.Remove(destroyDis);
                         destroyDis.Dispose();

                         // Closing is announced before initializeNewStage switches the state to
                         // Ready.
                         currentState = eStageState.Closing;
                         stageStateMIC.Say(currentState);
                         initializeNewStage();
                     });

                     oneTimeObservers.Add(destroyDis);
                 });

                oneTimeObservers.Add(closeFX);
            });
            oneTimeObservers.Add(wait);
        }
    }

    protected override void updateStageInfoFlag()
    {
        // Once a boss stage is reached, the counter stops advancing in this method.
        if (!isBossStage)
        {
            stage++;
            // Integer division keeps the tens, so lastDigit is stage modulo 10. For example, stage
            // 15 becomes 16, tens is 10 and lastDigit is 6, so it is a boss stage; likewise 26 and
            // 36.
            var tens = stage / 10 * 10;
            var lastDigit = stage - tens;
            if (lastDigit == 6) isBossStage = true;
        }
    }

    protected override void showGameOverPopup()
    {
        var gui = bind.GameOverUI;
        gui.GoldText.text = App.Lang.Gold(CommonResources.PopupGoldReward.Value);
        // Uses group separators and no decimals, so 12345 shows as 12,345.
        gui.GemText.text = string.Format("{0:#,##0}", CommonResources.PopupGemReward.Value);

        App.Sound.Bgm.Pause();
        App.Sound.Fx.Play(eSFXType.Battle, "UI_GameOver");

        gui.CandyObj.SetActive(false);

        App.FadeInWindow(gui.gameObject, 16)
            .Subscribe(a =>
            {
                App.BackKeyExecute.Push(bind.GameOverUI.GameOverButton.onClick.Invoke);

                // Same tap-or-countdown exit as the completion window, but counting down in
                // gotoLobbyCountdown.
                var gotoLobbyCountCancel = Observable.FromMicroCoroutine(gotoLobbyCountdown)
            .Subscribe();

                OnDisposed.SubscribeOnce(gotoLobbyCountCancel.Dispose);

                var cancel = bind.GameOverUI.GameOverButton.OnClickAsObservable()
                .First()
                .Repeat()
                .Subscribe(x =>
                {
                    IsExitByTouch = true;
                    gotoLobbyCountCancel.Dispose();
                    App.Sound.Fx.Play(eSFXType.UI, "UI_Yes");
                    gotoLobby();
                });

                OnDisposed.SubscribeOnce(cancel.Dispose);
            });
    }

    protected IEnumerator gotoLobbyCountdownByShowdownComplete()
    {
        // Counts ten seconds of frame time, and the "#0" format rounds, so 9.6 shows as 10.
        float Timer = 10;

        while (Timer > 0)
        {
            yield return null;
            Timer -= Time.deltaTime;

            bind.ShowdownCompleteUI.CountdownTxt.text = Timer.ToString("#0");

            // The exit button is turned off in the last half second, so a late tap cannot
            // start a second trip to the lobby.
            if (Timer < 0.5f)
            {
                bind.ShowdownCompleteUI.ExitButton.enabled = false;
            }
        }

        // Reached only if the countdown was not disposed, which a tap on the exit button does.
        gotoLobby();
    }

    protected override void initializeBattle()
    {
        initBaseSetting(); // 战斗无关项目初始化
        // The shared flag is set here, and the broadcast below uses DontRequireReceiver so
        // children without SetSpriteToShowdown are skipped without error.
        CommonResources.IsShowdownStage = true;
        // 设置Card设置
        bind.StandChanger.BroadcastMessage("SetSpriteToShowdown", SendMessageOptions.DontRequireReceiver);

        // Slider初始化
        bind.BonusAtkSlider.transform.parent.gameObject.SetActive(false);
        // Both bonus slider groups are hidden by deactivating each slider's parent.
        bind.BonusSpdSlider.transform.parent.gameObject.SetActive(false);
    }

    protected override IEnumerator prepareGameData()
    {
        commonBattleInitialize();

        yield return null;

        // Stage数据	
        stage = App.GameData.RequestStartShowdownStage;
        selectStartBGM(); // 首次播放BGM

        createMapObj();
        bind.StageMove.MoveSpeed = 0f;

        // 存储Spawn positions
        assignZombieSpawnPos();

        // Every showdown starts on a non-boss stage, so the shared flag and the local copy are
        // both reset.
        CommonResources.isBossStage = false;
        isBossStage = CommonResources.isBossStage;

        bind.StageCount.text = "??";

        yield return null;

        // 开始日付更新
        var showdownID = App.GameData.RequestStartShowdownStage;
        // Records the start time for this showdown ID, overwriting any earlier entry.
        App.UserProperty.ShowdownClearDateDic[showdownID] = App.CurrentTime;

        yield return null;

        initializeNewStage();

        yield return null;
    }

    protected override void initializeNewStage()
    {
        clearInfo();

        createZombies();

        //生成怪物
        var monsters = createMonsters(stage);
        // Ready is broadcast after the monsters exist, and then the launcher is notified.
        currentState = eStageState.Ready;
        stageStateMIC.Say(currentState);
        bind.Launcher.OnStageReady(); // Launcher关联通知	

        cleanSpawnedZombie();

        startStageOpening(monsters); // stage open
    }
}
