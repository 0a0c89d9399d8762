/*
 * Runs the lobby page. The constructor loads the lobby scene additively, and bindMainGUI wires it
 * up once loading completes: zombies, buttons, App events and a per-frame updateLobby, each
 * registered on OnDisposed for removal when the page is disposed. updateLobby advances newbie
 * stacking, auto production and auto composition every frame. leaveLobby saves, unloads the scene
 * and only then builds the next page. Windows use openWindow and closeWindow together with the
 * back key stack.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

// 로비: 좀비 생산/합성, 도감, 전투와 쇼다운으로 가는 입구
public class LobbyPage : App.Page
{
    /// <summary>
    /// Null until the scene load completes; buttons and updateLobby are only hooked in bindMainGUI,
    /// after it is set.
    /// </summary>
    protected Scene_Lobby bind;

    readonly SceneAsset<Scene_Lobby> mainAsset = new SceneAsset<Scene_Lobby>("Scene_Lobby");

    /// <summary>
    /// Written on focus loss and read on wake to measure the time away.
    /// </summary>
    DateTime focusOutTime;
    /// <summary>
    /// Set by leaveLobby and never cleared on this page. It blocks a second leave and any new
    /// newbie while the scene unloads.
    /// </summary>
    bool isLeaving;

    public LobbyPage(App app) : base(app)
    {
        this.App.CurrentScene = eScene.Lobby;

        // DoOnCompleted runs bindMainGUI after the load coroutine ends, which is when
        // mainAsset.Bind has been filled.
        mainAsset.GetLoadObservable().DoOnCompleted(bindMainGUI).Subscribe();
    }

    void bindMainGUI()
    {
        bind = mainAsset.Bind;
        bind.UICanvas.worldCamera = App.MainCamera;
        App.SetUIRatio();
        Input.multiTouchEnabled = false;

        App.NewbieStartTransform = bind.NewbieStartDummy;
        App.NewbieBlockTransform = bind.NewbieBoundDummy;

        App.TopBannerControl(bind.UICanvas, bind.TopBannerGuide);
        CommonResources.CalcLobbyFence(App.GameData.IsAllowLobbyScroll);
        if (App.GameData.IsAllowLobbyScroll)
        {
            // 인벤토리 36레벨부터 바닥이 위로 늘어난다
            bind.LobbyFloor.localPosition = App.GameData.ExtendLobbyFloorPosition;
            bind.LobbyFloorRenderer.sprite = App.UIElements.ExtendLobbySprite;
        }

        createZombies();

        // Every window starts hidden, because openWindow ignores a window that is already active.
        bind.RewardsParent.SetActive(false);
        bind.LibraryZombieUI.gameObject.SetActive(false);
        bind.LibraryMonsterUI.gameObject.SetActive(false);
        bind.StageSelectUI.gameObject.SetActive(false);
        bind.ShowdownWindow.gameObject.SetActive(false);

        bindButtons();

        bind.LibraryZombieUI.ChangeGem = App.ChangeGem;
        bind.LibraryZombieUI.RewardNoticeIcon = bind.NoticeRewardLibZom;
        bind.LibraryMonsterUI.RewardNoticeIcon = bind.NoticeRewardLibMon;
        refreshNotices();

        // Each Subscribe returns its removal Action, and queuing it on OnDisposed removes the App
        // listener when the page is disposed.
        OnDisposed.SubscribeOnce(App.OnZombieComposite.Subscribe(payCompositeCost));
        OnDisposed.SubscribeOnce(App.OnNewZombieArrived.Subscribe(onNewZombieArrived));

        var updateCancel = Observable.EveryUpdate().Subscribe(_ => updateLobby());
        OnDisposed.SubscribeOnce(updateCancel.Dispose);

        App.BlackMask.SetActive(false);
        // Process 1 hides the loading curtain and runs any pending completion callback before
        // OnLobbyPageStarted.
        App.LoadingCurtain.Process = 1f;
        App.OnLobbyPageStarted();
    }

    // 저장된 좀비를 로비 울타리 안 아무 곳에 세운다
    void createZombies()
    {
        GameObject zombieParent = App.SetZombieParent(new GameObject("Zombie Parent"));
        // Parenting under the scene root means unloading the lobby scene also destroys the
        // zombies.
        zombieParent.transform.parent = bind.transform;

        Vector4 fence = CommonResources.LobbyFence;
        List<Zombie> zombies = new List<Zombie>();
        foreach (ZombieStatus status in App.GetUserZombies())
        {
            GameObject zomObj = GameObject.Instantiate(status.Prefab);
            zomObj.transform.parent = zombieParent.transform;
            // Fence x..y is the horizontal range and z..w the vertical one. For example, (-2, 2,
            // -3, 1) spawns at x in -2..2 and y in -3..1.
            zomObj.transform.position = new Vector3(UnityEngine.Random.Range(fence.x, fence.y), UnityEngine.Random.Range(fence.z, fence.w), 0f);

            Zombie zom = zomObj.GetComponent<Zombie>();
            zom.SetZombieStatus(status, eScene.Lobby);
            zom.gameObject.SetActive(true);
            zom.InitializeState(ePawnState.Lobby_Stroll);
            zombies.Add(zom);
        }

        App.SetCurrentZombies(zombies);
        App.SetZombieEnableTouch();
    }

    void bindButtons()
    {
        // The bool result is dropped, so a press with no stack, with a full inventory or while
        // leaving does nothing.
        bind.NewbieButton.onClick.AddListener(() => createNewbie());
        bind.AutoProductBttn.onClick.AddListener(() => App.UserProperty.PauseAutoProduct = !App.UserProperty.PauseAutoProduct);
        bind.AutoCompositeBttn.onClick.AddListener(() => App.UserProperty.PauseAutoComposite = !App.UserProperty.PauseAutoComposite);

        bind.RewardsButton.onClick.AddListener(() =>
        {
            openWindow(bind.RewardsParent);
            showLibrary(true);
        });
        bind.LibraryZombieButton.onClick.AddListener(() => showLibrary(true));
        bind.LibraryMonsterButton.onClick.AddListener(() => showLibrary(false));
        bind.RewardsBackButton.onClick.AddListener(() => closeWindow(bind.RewardsParent));

        StageSelector stageSelect = bind.StageSelectUI;
        bind.ToBattleButton.onClick.AddListener(() => openWindow(stageSelect.gameObject));
        stageSelect.StageCloseBttn.onClick.AddListener(() => closeWindow(stageSelect.gameObject));
        // The choice goes into GameData before leaving, and the next page is built only after the
        // unload finishes.
        stageSelect.StageStartBttn.onClick.AddListener(() =>
        {
            App.GameData.RequestStartStage = stageSelect.Stage;
            leaveLobby(() => new BattlePage(App));
        });

        UIShowdownWindow showdown = bind.ShowdownWindow;
        bind.ShowdownButton.ShowdownBttn.onClick.AddListener(() => openWindow(showdown.gameObject));
        showdown.ShowdownCloseBttn.onClick.AddListener(() => closeWindow(showdown.gameObject));
        showdown.ShowdownStartBttn.onClick.AddListener(() =>
        {
            App.GameData.RequestStartShowdownStage = showdown.ShowdownID;
            leaveLobby(() => new ShowdownPage(App));
        });
    }

    void updateLobby()
    {
        UserProperty up = App.UserProperty;
        GameData gd = App.GameData;
        float dt = Time.deltaTime;

        // 기본 생산: NewbieProductTime 마다 스택 하나, 최대 스택까지
        bool stackFull = up.NewbieStackCount >= gd.MaxZombieStackCount;
        up.NewbieTimer = stackFull ? 0f : up.NewbieTimer + dt;
        up.AddNewbieStack(TimeSpan.Zero);
        // Shows progress toward the next stack and stays at 1 while the stack is full. For
        // example, timer 3 with NewbieProductTime 10 gives 0.3.
        bind.BasicProductSlider.value = stackFull ? 1f : up.NewbieTimer / gd.NewbieProductTime;

        // 자동 생산: AutoProductTime 마다 스택 하나를 좀비로 내보낸다 (시간이 0이면 없는 기능)
        float productTime = gd.AutoProductTime;
        bool autoProduct = productTime > 0f;
        bind.AutoProductBttn.gameObject.SetActive(autoProduct);
        bind.AutoProductObj.SetActive(autoProduct && !up.PauseAutoProduct);
        if (autoProduct && !up.PauseAutoProduct)
        {
            // The timer is capped at productTime and waits there while createNewbie refuses,
            // resetting only when a zombie is made. For example, with productTime 5 it holds at 5
            // until a stack is free.
            up.AutoProductNewbieTimer = Mathf.Min(up.AutoProductNewbieTimer + dt, productTime);
            if (up.AutoProductNewbieTimer >= productTime && createNewbie()) up.AutoProductNewbieTimer = 0f;
            bind.AutoProductSlider.value = up.AutoProductNewbieTimer / productTime;
        }

        // The message appears only at a full inventory, for example 30/30.
        bool invenFull = up.ZombieList.Count >= gd.MaxZombieInvenCount;
        bind.AutoProductMsg.gameObject.SetActive(invenFull);
        bind.AutoProductMsg.text = string.Format("{0}/{1}", up.ZombieList.Count, gd.MaxZombieInvenCount);

        // 자동 합성: AutoCompositeTime 마다 한 쌍, 좀비를 잡고 있는 동안은 기다린다
        float compositeTime = gd.AutoCompositeTime;
        bool autoComposite = compositeTime > 0f;
        bind.AutoCompositeBttn.gameObject.SetActive(autoComposite);
        bind.AutoCompositeObj.SetActive(autoComposite && !up.PauseAutoComposite);
        // 1 stands for no attempt this frame. Only a result of 0 from AutoCompositeZombie resets
        // the timer, and only 2 shows the message.
        int state = 1;
        if (autoComposite && !up.PauseAutoComposite)
        {
            up.AutoCompositeTimer = Mathf.Min(up.AutoCompositeTimer + dt, compositeTime);
            // While any zombie is being touched, the timer waits at full and the composite is
            // retried on a later frame.
            if (up.AutoCompositeTimer >= compositeTime && !App.GetCurrentZombies().Exists(z => z.IsOnTouched))
            {
                App.AutoCompositeZombie(out state);
                if (state == 0) up.AutoCompositeTimer = 0f;
            }
            bind.AutoCompositeSlider.value = up.AutoCompositeTimer / compositeTime;
        }

        bind.AutoCompositeMsg.gameObject.SetActive(state == 2);
        if (state == 2) bind.AutoCompositeMsg.text = App.Lang.Word(40000);

        bind.GoldText.text = App.Lang.Gold(up.Gold.Value);
        // For example, 12345 shows as 12,345 under a culture whose group separator is a comma.
        bind.GemText.text = string.Format("{0:#,##0}", up.Gem.Value);
        bind.CurrentZomCountText.text = up.ZombieList.Count.ToString();
        bind.MaxZombieCountText.text = gd.MaxZombieInvenCount.ToString();
        bind.CurrentStackText.text = up.NewbieStackCount.ToString();
        bind.MaxStackText.text = gd.MaxZombieStackCount.ToString();
    }

    // 스택 하나로 새 좀비를 굴려 내보낸다. 스택이 없거나 인벤토리가 차면 false
    bool createNewbie()
    {
        UserProperty up = App.UserProperty;
        // isLeaving blocks spawns into a scene that is being unloaded, from both the button and
        // auto production.
        if (isLeaving || up.NewbieStackCount <= 0 || up.ZombieList.Count >= App.GameData.MaxZombieInvenCount) return false;

        up.NewbieStackCount--;

        ZombieStatus status = App.GetNewbie();
        GameObject zomObj = GameObject.Instantiate(status.Prefab);
        zomObj.transform.parent = App.ZombieParent.transform;

        Zombie zom = zomObj.GetComponent<Zombie>();
        // Unlike createZombies, no random spawn position is set here.
        App.AddUserZombies(zom, status);
        zom.gameObject.SetActive(true);
        zom.InitializeState(ePawnState.Lobby_Create);

        return true;
    }

    // App.CompositeZombie 가 확인만 한 합성 비용을 여기서 낸다 (발명 할인 반영)
    void payCompositeCost(App.ZomCompInfo info)
    {
        // Cost is CompositeCost times the discount factor, truncated by the cast. For example, 999
        // at 0.9 gives 899.1 and pays 899.
        long cost = (long)(App.GameData.ZombieDic[info.ZomID].CompositeCost * App.GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite]);
        App.ChangeGold(-cost, true, false);
        App.ShowPopMsg("-" + App.Lang.Gold(cost), 8, Color.yellow, info.Pos, UIPopupMsgElement.eMoveType.Up);
    }

    // 처음 만든 등급: 첫 합성 보상 캔디
    void onNewZombieArrived(int zombieID)
    {
        App.ChangeGem(App.GameData.ZombieDic[zombieID].FirstCompositeReward);
        refreshNotices();
    }

    void showLibrary(bool zombie)
    {
        UILibraryZombie libZombie = bind.LibraryZombieUI;
        libZombie.gameObject.SetActive(zombie);
        bind.LibraryMonsterUI.gameObject.SetActive(!zombie);

        IDisposable cancel = null;
        if (!zombie)
        {
            // The monster library runs its Open coroutine on every show. The zombie library
            // initializes once, refreshes afterward, and ignores a show while its initialization
            // is still running.
            cancel = Observable.FromCoroutine(bind.LibraryMonsterUI.Open).Subscribe();
        }
        else if (libZombie.Initialized)
        {
            libZombie.RefreshUI();
        }
        else if (!libZombie.InInitProgress)
        {
            cancel = Observable.FromCoroutine(libZombie.Initialize).Subscribe(_ => libZombie.RefreshUI());
        }

        // Tying the coroutine to OnDisposed stops it if the page is disposed mid-load.
        if (cancel != null) OnDisposed.SubscribeOnce(cancel.Dispose);
    }

    void refreshNotices()
    {
        bool zombie = bind.LibraryZombieUI.IsExistLibZomReward();
        bool monster = bind.LibraryMonsterUI.IsExistReward();
        bind.RewardNoticeIcon.SetActive(zombie || monster);
    }

    // 로비 창은 닫기 버튼이나 뒤로가기로 닫는다
    void openWindow(GameObject window)
    {
        if (window.activeSelf) return;

        window.SetActive(true);
        App.SetZombieDisableTouch();
        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        // The back-key handler passes backKey true, so closeWindow leaves the stack alone on that
        // path.
        App.BackKeyExecute.Push(() => closeWindow(window, true));
    }

    void closeWindow(GameObject window, bool backKey = false)
    {
        if (!window.activeSelf) return;

        // Pop removes the top entry, which matches this window only when it was the last one
        // opened.
        if (!backKey) App.BackKeyExecute.Pop();
        window.SetActive(false);
        App.SetZombieEnableTouch();
        App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");

        // Closing rewards also hides both libraries, so the next open shows only the one it picks,
        // and it refreshes the notice badge.
        if (window == bind.RewardsParent)
        {
            bind.LibraryZombieUI.gameObject.SetActive(false);
            bind.LibraryMonsterUI.gameObject.SetActive(false);
            refreshNotices();
        }
    }

    // 저장하고 로비 씬을 내린 뒤 다음 페이지를 연다
    void leaveLobby(Action openNextPage)
    {
        if (isLeaving) return;
        isLeaving = true;

        App.Sound.Fx.Play(eSFXType.UI, "UI_Yes");
        App.SetZombieDisableTouch();
        // Back-key entries are cleared because their windows live in the scene being unloaded.
        App.BackKeyExecute.Clear();
        if (!App.NewGamePreserved) App.UserProperty.SaveAllData();
        // Process 0 brings the curtain back up for the next page.
        App.LoadingCurtain.Process = 0f;

        mainAsset.GetUnloadObservable().DoOnCompleted(() =>
        {
            // The zombie list is emptied only after the unload, and then the next page is
            // constructed.
            App.SetCurrentZombies(new List<Zombie>());
            openNextPage();
        }).Subscribe();
    }

    #region 구매
    public void AddCandy(int count, bool playSound, bool splash)
    {
        App.ChangeGem(count, playSound, splash);
        App.UserProperty.SaveAllData();
    }

    // 결제는 됐지만 지급되지 않은 캔디 상품을 지급한다
    public void RecoveryPurchase(string key)
    {
        CandyShopDB goods = App.GameData.CandyShopDic[key];
        // The gold bonus is added only when positive, and silently. Candy is base plus bonus, so
        // 100 and 20 grant 120 with sound and splash.
        if (goods.GoldBonusCount > 0) App.ChangeGold(goods.GoldBonusCount, false, false);
        AddCandy(goods.GoodsCount + goods.GoodsBonusCount, true, true);
    }

    public void RestoreRemoveAD(string key)
    {
        App.SetRemoveBannerAD();
        App.UserProperty.SaveAllData();
    }
    #endregion

    public override void OnApplicationFocusOut()
    {
        focusOutTime = App.CurrentTime;
    }

    // 자리를 비운 동안의 기본 생산 스택 (저장은 App 의 pause 처리가 한다)
    public override void OnApplicationWakeUp()
    {
        // The span is the time between the last focus loss and now; five minutes away passes a
        // five-minute TimeSpan.
        App.UserProperty.AddNewbieStack(App.CurrentTime - focusOutTime);
    }
}
