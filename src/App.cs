using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class App : MonoBehaviour
{
    private RectTransform cachedUIADRect;

    public SoundSystem Sound;
    public Camera MainCamera;
    public AndroidPermssionManager PermssionMgr;
    public ADsManager ADs;
    public InAppPurchaseManager InAppMgr;
    public GameServiceManager GameServiceMgr;
    public CloudSaveManager CloudSaveMgr;
    public LocalPushManager LocalPushMgr;
    public GetCountryISO GetNativeInfo;
    public FBAppEventManager FBAppEventMgr;
    public LoadingCurtain LoadingCurtain;
    public UISplash UISplash;
    public UIPopMsg UIPopMsg;
    public UIWindowElement UIPopupWindow;
    public UIWindowForCloud SelectDataWindow;
    public UIBlockMessage BlockMsg;

    public EditorApp Editor { get; private set; }
    public static void EditorMain(EditorApp editor)
    {
        if (Application.isPlaying)
        {
            Assets.LoadLevelAdditive(sceneName, () =>
            {
                Instance.Editor = editor;
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
            }, null);
        }
        else
        {
        }
    }

    private void editorMain()
    {
    }

    public GoldCoinPool BattleGoldCoin { get; set; }
    public DamageFXPool BattleDmgFX { get; set; }
    public CandyPool BattleCandy { get; set; }
    public DeathFXPool BattleDeathFX { get; set; }
    public Transform NewbieStartTransform { get; set; }
    public Transform NewbieBlockTransform { get; set; }
    public bool IsLoadedCrossPromotion_MoreGame { get; set; }
    public bool IsLoadedCrossPromotion_OneGame { get; set; }
    public bool IsShowingCrossPromotion { get; set; }

    #region UI 상세 

    public void TopBannerControl(Canvas canvas, RectTransform guide)
    {
        cachedUIADRect = guide;

        if (Instance.UserProperty.AllowADBanner == false)
        {
            SetNoBannerAD();
            return;
        }

        // Calculate Banner
        float current_screenHeight = Screen.height;

#if UNITY_IOS || UNITY_ANDROID
        Vector2 refScale = canvas.GetComponent<RectTransform>().sizeDelta;
#else
        Vector2 refScale = canvas.GetComponent<RectTransform>().sizeDelta;
#endif
        int calcHeight = CalculateBannerHeight();
        float wanttoHeight = ((float)calcHeight) / current_screenHeight;
        float calcOffset = refScale.y * wanttoHeight;

        if (Application.isEditor == true)
        {
            if (PhoneInfo.ScreenType == eScreenType.Wide18_9)
            {
                wanttoHeight = 0.067567565f;
            }
            else
            {
                wanttoHeight = 0.078125f;
            }

            calcOffset = refScale.y * wanttoHeight;
        }

        guide.offsetMax = new Vector2(0f, -calcOffset);
        CommonResources.BannerSpace = wanttoHeight;
    }

    private int CalculateBannerHeight()
    {
        float density = PhoneInfo.ScaledDensity;
        return Mathf.RoundToInt(50f * density);
    }

    public void SetNoBannerAD()
    {
        cachedUIADRect.offsetMax = Vector2.zero;
        CommonResources.BannerSpace = 0f;
        CommonResources.CalcLobbyFence(GameData.IsAllowLobbyScroll);
        if (ADs.Banner != null)
        {
            ADs.Banner.Hide();
            ADs.Banner.Destroy();
        }
    }

    public void SetRemoveBannerAD()
    {
        UserProperty.SetRemoveBanner();

        SetNoBannerAD();
    }
    #endregion

    #region Achievement 계산

    public void AddAchieveValueCompositeCount(int count = 1)
    {
        UserProperty.AchievementStatusDic[eAchieveItem.Composite_A] += count;
        UserProperty.AchievementStatusDic[eAchieveItem.Composite_B] += count;
        UserProperty.AchievementStatusDic[eAchieveItem.Composite_C] += count;
        UserProperty.CompositeCount += 1;
    }

    public void AddAchieveValueKillCount(int count = 1)
    {
        UserProperty.AchievementStatusDic[eAchieveItem.Kill_A] += count;
        UserProperty.AchievementStatusDic[eAchieveItem.Kill_B] += count;
        UserProperty.AchievementStatusDic[eAchieveItem.Kill_C] += count;
    }

    public void AddAchieveValueLaunchCount(int count = 1)
    {
        UserProperty.AchievementStatusDic[eAchieveItem.Launch_A] += count;
        UserProperty.AchievementStatusDic[eAchieveItem.Launch_B] += count;
        UserProperty.AchievementStatusDic[eAchieveItem.Launch_C] += count;
    }

    public void AddAchieveValuePlayTime()
    {
        if (!IsTimeInitialized) return;

        TimeSpan playTime = CurrentTime - LastRecordTime;

        if (playTime.TotalHours > 24)
        {
            playTime = TimeSpan.FromHours(24);
        }

        PlayDuration += playTime;

        int duration = 0;
        duration = (int)PlayDuration.TotalMinutes;

        if (duration >= 1)
        {
            PlayDuration -= TimeSpan.FromMinutes(duration);
            LastRecordTime = CurrentTime;

            UserProperty.AchievementStatusDic[eAchieveItem.PlayTime_A] += duration;
            UserProperty.AchievementStatusDic[eAchieveItem.PlayTime_B] += duration;
            UserProperty.AchievementStatusDic[eAchieveItem.PlayTime_C] += duration;
        }
    }

    public bool IsOverAchieveGoal(eAchieveItem _type)
    {
        long currentValue = UserProperty.AchievementStatusDic[_type];
        long goalCount = GameData.AchieveDic[_type].Count;

        if (currentValue >= goalCount)
        {
            return true;
        }

        return false;
    }

    public void SubtractAchieveValueByGoal(eAchieveItem _type)
    {
        long goalCount = GameData.AchieveDic[_type].Count;

        UserProperty.AchievementStatusDic[_type] -= goalCount;
    }
    #endregion

    #region 스토어 구매복원 시도
    public void RecoveryPurchase(string key)
    {
        LobbyPage lobby = (LobbyPage)CurrentPage;
        lobby.RecoveryPurchase(key);
    }

    public void RestoreRemoveAD(string key)
    {
        LobbyPage lobby = (LobbyPage)CurrentPage;
        lobby.RestoreRemoveAD(key);
    }

    public void ForceInsertCandy(int count)
    {
        LobbyPage lobby = (LobbyPage)CurrentPage;
        lobby.AddCandy(count, false, false);
    }
    #endregion

    #region 시간 에러
    public bool CheckTime()
    {
        if (!IsSafeTime())
        {
            UIWindowInfo timeErrorWindow = new UIWindowInfo
            {
                Title = Lang.Word(90000001),
                Content = Lang.Word(90000002),
            };

            if (Application.platform == RuntimePlatform.Android)
            {
                timeErrorWindow.LBttnText = Lang.Word(90000003);
                timeErrorWindow.LBActive = true;
                timeErrorWindow.LBttnAction = () =>
                {
                    Application.Quit();
                };
            }
            else
            {
                timeErrorWindow.LBActive = false;
            }

            timeErrorWindow.RBActive = true;
            timeErrorWindow.RBttnText = Lang.Word(90000004);
            timeErrorWindow.RBttnAction = () =>
            {
                TimeErrorCode = eErrorTime.Ignored;
            };

            ShowPopupWindow(timeErrorWindow);

            return false;
        }

        TimeErrorCode = eErrorTime.Passed;
        return true;
    }
    #endregion

    #region 네트워크 에러
    public bool CheckNetwork()
    {
        return CheckNetwork(() =>
        {
            Blocker.SetActive(true);

            GameObject waitObj = new GameObject("Wait");
            waitObj.UpdateAsObservable().DelaySubscription(TimeSpan.FromSeconds(1.0d)).Subscribe(_ =>
            {
                Blocker.SetActive(false);

                CheckNetwork();

                GameObject.Destroy(waitObj);
            });
        });
    }

    public bool CheckNetwork(Action onRetry)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowNetworkWarning(onRetry);

            return false;
        }

        return true;
    }

    public void ShowNetworkWarning(Action onRetry)
    {
        UIWindowInfo networkErrorWindow = new UIWindowInfo
        {
            Title = Lang.Word(90000001),
            Content = Lang.Word(90000012),
        };

        networkErrorWindow.LBActive = false;

        networkErrorWindow.MBActive = true;
        networkErrorWindow.MBttnText = Lang.Word(90000005);
        networkErrorWindow.MBttnAction = () =>
        {
            onRetry();
        };

        networkErrorWindow.RBActive = true;
        networkErrorWindow.RBttnText = Lang.Word(90000004);
        // Closing the warning leaves the clock check's result as it is.
        networkErrorWindow.RBttnAction = () => { };

        networkErrorWindow.BackAction = () => { };

        networkErrorWindow.WidthSize = 155;
        networkErrorWindow.HeightSize = 100;

        ShowPopupWindow(networkErrorWindow);
    }
    #endregion

    #region 다른 게임 광고창
    public void OpenVelrovoMoreGames()
    {
        Application.OpenURL("http://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }
    #endregion

    #region 전면광고 호출  
    private const int protectMin = 5;

    public enum Intermezzo
    {
        EndBattle,
        DO_NOT_SHOW_AD,
        EnterResearch,
    }

    public bool RequestInterstitialAD(int adjustValue, Intermezzo when, Action onClosed)
    {
        if (!UserProperty.AllowADBanner)
        {
            onClosed();
            return false;
        }

        double probability = 0d;

        if (when != Intermezzo.DO_NOT_SHOW_AD && ADs.IsInterstitialADLoaded)
        {
            if (UserProperty.AccountLevel <= 11 || UserProperty.MaxGradeZombieID < 106)
            {
                onClosed();
                return false;
            }

            TimeSpan elapsedTime = CurrentTime - LastSeenInterstitialADTime;

            if (elapsedTime.TotalMinutes < protectMin)
            {
                probability -= (protectMin - elapsedTime.TotalMinutes) * 0.2d;
            }

            probability += elapsedTime.TotalMinutes * 0.15d;

            if (when == Intermezzo.EndBattle)
            {
                double adjust = adjustValue * 0.005d;
                probability += adjust > 0.75d ? 0.75d : adjust;
            }
            else if (when == Intermezzo.EnterResearch)
            {
                probability += 0.2d;
            }

            UnityEngine.Random.InitState((int)DateTime.UtcNow.Ticks);
            if (UnityEngine.Random.value < probability)
            {
                ADs.ShowInterstitialAd(onClosed);
                return true;
            }
        }

        onClosed();
        return false;
    }
    #endregion

    #region Level Up 관련

    public bool LevelUpMaxZombieInvenCount()
    {
        eProductFirmType productType = eProductFirmType.MaxZombieInven;
        int productlv = UserProperty.ProductLevelDic[productType];

        if (!allowLevelUp(productlv, GameData.LobbyUpgradeDic)) return false;

        UserProperty.ProductLevelDic[productType]++;
        return true;
    }

    public bool LevelUpMaxNewbieStackCount()
    {
        eProductFirmType productType = eProductFirmType.MaxNewbieStack;
        int productlv = UserProperty.ProductLevelDic[productType];

        if (!allowLevelUp(productlv, GameData.ProductDic)) return false;

        UserProperty.ProductLevelDic[productType]++;
        return true;
    }

    public bool LevelUpNewbieReduceProductTime()
    {
        eProductFirmType productType = eProductFirmType.NewbieReduceProductTime;
        int productlv = UserProperty.ProductLevelDic[productType];

        if (!allowLevelUp(productlv, GameData.ProductDic)) return false;

        UserProperty.ProductLevelDic[productType]++;
        return true;
    }

    public bool LevelUpAutoCompositeTime()
    {
        eProductFirmType productType = eProductFirmType.AutoCompositeTime;
        int productlv = UserProperty.ProductLevelDic[productType];

        if (!allowLevelUp(productlv, GameData.ProductAutoDic)) return false;

        UserProperty.ProductLevelDic[productType]++;
        return true;
    }

    public bool LevelUpAutoProductTime()
    {
        eProductFirmType productType = eProductFirmType.AutoProductTime;
        int productlv = UserProperty.ProductLevelDic[productType];

        if (!allowLevelUp(productlv, GameData.ProductAutoDic)) return false;

        UserProperty.ProductLevelDic[productType]++;
        return true;
    }

    public bool LevelUpDeadlyMachineGrade()
    {
        eProductFirmType productType = eProductFirmType.DeadlyMachineUpgrade;
        int productlv = UserProperty.ProductLevelDic[productType];

        if (!allowLevelUp(productlv, GameData.DMUpgradeDic)) return false;

        UserProperty.ProductLevelDic[productType]++;
        return true;
    }

    public bool LevelUpAddAttackPowerRatio()
    {
        eBattleFirmType firmType = eBattleFirmType.AttackPowerGold;
        int firmLv = UserProperty.BattleLevelDic[firmType];

        if (!allowLevelUp(firmLv, GameData.BattleFactorDic)) return false;

        UserProperty.BattleLevelDic[firmType]++;
        return true;
    }

    public bool LevelUpCriticalChance()
    {
        eBattleFirmType firmType = eBattleFirmType.CriticalChanceGold;
        int firmLv = UserProperty.BattleLevelDic[firmType];

        if (!allowLevelUp(firmLv, GameData.BattleFactorDic)) return false;

        UserProperty.BattleLevelDic[firmType]++;
        return true;
    }

    public bool LevelUpCriticalRatio()
    {
        eBattleFirmType firmType = eBattleFirmType.CriticalRatioGold;
        int firmLv = UserProperty.BattleLevelDic[firmType];

        if (!allowLevelUp(firmLv, GameData.BattleFactorDic)) return false;

        UserProperty.BattleLevelDic[firmType]++;
        return true;
    }

    public bool LevelUpAddMoney()
    {
        eBattleFirmType firmType = eBattleFirmType.AddGoldGold;
        int firmLv = UserProperty.BattleLevelDic[firmType];

        if (!allowLevelUp(firmLv, GameData.BattleFactorDic)) return false;

        UserProperty.BattleLevelDic[firmType]++;
        return true;
    }

    public bool LevelUpAddAttackPowerRatioGem()
    {
        eBattleFirmType firmType = eBattleFirmType.AttackPowerGem;
        int firmLv = UserProperty.BattleLevelDic[firmType];

        if (!allowLevelUp(firmLv, GameData.BattleFactorGemDic)) return false;

        UserProperty.BattleLevelDic[firmType]++;
        return true;
    }

    public bool LevelUpCriticalChanceGem()
    {
        eBattleFirmType firmType = eBattleFirmType.CriticalChanceGem;
        int firmLv = UserProperty.BattleLevelDic[firmType];

        if (!allowLevelUp(firmLv, GameData.BattleFactorGemDic)) return false;

        UserProperty.BattleLevelDic[firmType]++;
        return true;
    }

    public bool LevelUpCriticalRatioGem()
    {
        eBattleFirmType firmType = eBattleFirmType.CriticalRatioGem;
        int firmLv = UserProperty.BattleLevelDic[firmType];

        if (!allowLevelUp(firmLv, GameData.BattleFactorGemDic)) return false;

        UserProperty.BattleLevelDic[firmType]++;
        return true;
    }

    public bool LevelUpAddMoneyGem()
    {
        eBattleFirmType firmType = eBattleFirmType.AddGoldGem;
        int firmLv = UserProperty.BattleLevelDic[firmType];

        if (!allowLevelUp(firmLv, GameData.BattleFactorGemDic)) return false;

        UserProperty.BattleLevelDic[firmType]++;
        return true;
    }

    public bool LevelUpAutoAttackReduceRatio()
    {
        eBattleFirmType firmType = eBattleFirmType.ReduceAutoAttackGem;
        int firmLv = UserProperty.BattleLevelDic[firmType];

        if (!allowLevelUp(firmLv, GameData.AutoAttackTimeDic)) return false;

        UserProperty.BattleLevelDic[firmType]++;
        return true;
    }

    public bool LevelUpUpgradeChance()
    {
        eProductFirmType productType = eProductFirmType.UpgradeChance;
        int productlv = UserProperty.ProductLevelDic[productType];

        if (!allowLevelUp(productlv, GameData.UpgradeChanceDic)) return false;

        UserProperty.ProductLevelDic[productType]++;
        return true;
    }

    // 다음 레벨이 테이블에 있어야 레벨업 가능
    private bool allowLevelUp<T>(int currentLevel, Dictionary<int, T> table)
    {
        return table.ContainsKey(currentLevel + 1);
    }
    #endregion

    #region 입력 블럭
    public eScene CurrentScene { get; set; }
    UITutorial tutorial;
    public UITutorial Tutorial
    {
        get
        {
            if (tutorial == null)
            {
                UITutorial tutorialInstance = GameObject.Instantiate(UIElements.Tutorial);
                tutorialInstance.transform.SetParent(transform);
                tutorial = tutorialInstance.GetComponent<UITutorial>();
                tutorial.Canvas.worldCamera = MainCamera;
            }

            return tutorial;
        }
    }

    public GameObject Blocker;
    public GameObject BlockerNoIndicator;
    public GameObject BlackMask;
    public UICrossPromotion_MoreGame CrossPromotionMoreWindow;
    public UICrossPromotion_OneGame CrossPromotionOneWindow;
    public UIVerticalScroller VerticalScroller;
    public VelrovoEUIPCheck VelrovoEUIPChecker;
    public eErrorTime TimeErrorCode { get; set; }
    public bool TouchBlockInBattle { get; set; }
    public bool RequestDontLockZombie { get; set; }
    #endregion

    #region 브로드 캐스트
    private Broadcaster<ZomCompInfo>.MIC onZombieCompositeMIC = new Broadcaster<ZomCompInfo>.MIC();
    public Broadcaster<ZomCompInfo> OnZombieComposite { get { return onZombieCompositeMIC.Broadcaster; } }
    public class ZomCompInfo
    {
        public int ZomID;
        public Vector3 Pos;
    }

    private Broadcaster<int>.MIC onNewZombieArrivedMIC = new Broadcaster<int>.MIC();
    public Broadcaster<int> OnNewZombieArrived { get { return onNewZombieArrivedMIC.Broadcaster; } }

    private Broadcaster<int>.MIC onUserLevelUpMIC = new Broadcaster<int>.MIC();
    public Broadcaster<int> OnUserLevelUp { get { return onUserLevelUpMIC.Broadcaster; } }

    private Broadcaster<double>.MIC onUpdateUserRankMIC = new Broadcaster<double>.MIC();
    public Broadcaster<double> OnUpdateUserRank { get { return onUpdateUserRankMIC.Broadcaster; } }
    #endregion

    #region ETC 
    public bool NewGamePreserved { get; set; }
    public Page CurrentPage { get; private set; }
    public abstract class Page
    {
        public readonly App App;

        public readonly Broadcaster OnDisposed;
        protected Broadcaster.MIC onDisposedMIC;

        public abstract void OnApplicationFocusOut();
        public abstract void OnApplicationWakeUp();

        public Page(App app)
        {
            App = app;

            onDisposedMIC = new Broadcaster.MIC();
            OnDisposed = onDisposedMIC.Broadcaster;

            if (app.CurrentPage != null)
            {
                app.CurrentPage.onDisposedMIC.Say();
            }

            app.CurrentPage = this;
        }
    }

    public UserProperty UserProperty { get; private set; }
    public MonsterElements MonElements { get; private set; }
    public ZombieElements ZomElements { get; private set; }
    public FXElements FXElements { get; private set; }
    public UIElements UIElements { get; private set; }
    public StageElements StageElements { get; private set; }
    public GameData GameData { get; private set; }
    public GameObject ZombieParent { get; private set; }
    public int RequestWaitBackkey { get; set; }
    #endregion

    #region UI 상위계층
    public DateTime LastSeenInterstitialADTime;
    public Stack<Action> BackKeyExecute = new Stack<Action>();
    public Action OnLobbyPageStarted = () => { };

    private void main()
    {
        RequestDontLockZombie = false;

        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Observable.Repeat(
                Observable.First(Observable.Where(Observable.EveryUpdate(), (x => Input.GetKeyUp(KeyCode.Escape)))))
                .Subscribe(_ =>
                {
                    if (RequestWaitBackkey > 0)
                    {
                        return;
                    }

                    if (IsShowingCrossPromotion)
                    {
                        if (CrossPromotionMoreWindow.MoreGameWindow.activeSelf)
                        {
                            CrossPromotionMoreWindow.SelfHide();
                        }
                        else if (CrossPromotionOneWindow.ImgParent.activeSelf)
                        {
                            CrossPromotionOneWindow.SelfDestroy();
                        }
                        return;
                    }

                    if (Blocker.activeSelf) return;

                    if (BackKeyExecute.Count == 0)
                    {
                        if (CurrentScene == eScene.Lobby || CurrentScene == eScene.Title)
                        {
                            ShowGameExitWindow(() => { }, true);
                        }
                        
                        return;
                    }

                    BackKeyExecute.Pop()();
                });
        }

        if (!Application.isEditor)
        {
            new TitlePage_Mobile(this);
        }
        else
        {
            new TitlePage_Unity(this);
        }
    }
    public void InitializeRecordTime()
    {
        LastRecordTime = CurrentTime;
        LastSeenInterstitialADTime = CurrentTime;
        IsTimeInitialized = true;
    }

    /// <summary>
    /// MAX 경험치의 50%만큼 추가 경험치 획득 단, 로비에서만 획득 가능하다.
    /// </summary>
    public void AddExp(double exp, Action<int> updateLvText)
    {
        if (UserProperty.AccountLevel == 999) return;

        // 50%증가
        double addValue = exp * GameData.LobbyStatusDic[eLobbyStatus.AddAccountLvExp];

        UserProperty.EXP += exp + addValue;
        UserProperty.StackedEXP += exp + addValue;

        double levelUpExp = GameData.AccountDic[UserProperty.AccountLevel].EXP;

        while (UserProperty.EXP >= levelUpExp)
        {
            UserProperty.AccountLevel++;
            UserProperty.EXP -= levelUpExp;

            levelUpExp = GameData.AccountDic[UserProperty.AccountLevel].EXP;

            updateLvText(UserProperty.AccountLevel);
        }
    }

    public void RequestLevelUpBroadcast()
    {
        onUserLevelUpMIC.Say(UserProperty.AccountLevel);
        onUpdateUserRankMIC.Say(UserProperty.StackedEXP);
    }

    public void SetCurrentZombies(List<Zombie> zoms)
    {
        currentZombies = zoms;
    }

    public List<Zombie> GetCurrentZombies()
    {
        return currentZombies;
    }

    List<Zombie> currentZombies = new List<Zombie>();

    public GameObject SetZombieParent(GameObject go)
    {
        ZombieParent = go;

        return ZombieParent;
    }

    public ZombieStatus GetZombieStatus(int zombieID)
    {
        int level = UserProperty.ZombieLevelDic[zombieID];
        ZombieStatus status = GameData.GetZombieStatus(zombieID, level);
        eTraitType traitType = UserProperty.ZombieTraitDic[zombieID];

        if (traitType != eTraitType.None)
        {
            status.TraitType = traitType;
            int traitLevel = (int)(level * 0.01);
            traitLevel = traitLevel > 10 ? 10 : traitLevel;
            status.TraitFactor = GameData.TraitDic[traitType].LevelFactor[traitLevel];
        }

        return status;
    }

    public ZombieStatus GetNewbie()
    {
        return GetZombieStatus(GameData.NewbieID);
    }

    public void AddUserZombies(Zombie zom, ZombieStatus status)
    {
        status.LobbyData = UserProperty.AddZombie(status.ID);
        zom.SetZombieStatus(status, eScene.Lobby);
        currentZombies.Add(zom);

        SortUserZombies();
    }

    public void SortUserZombies()
    {
        UserProperty.ZombieList.Sort((ZombieLobbyData zom1, ZombieLobbyData zom2) => zom1.ID.CompareTo(zom2.ID));
        currentZombies.Sort((Zombie zom1, Zombie zom2) => zom1.ZombieID.CompareTo(zom2.ZombieID));
    }

    public void RemoveUserZombies(Zombie delZom)
    {
        UserProperty.RemoveZombie(delZom.LobbyData.Serial);
        currentZombies.Remove(delZom);

        GameObject.Destroy(delZom.gameObject);
    }

    public void CompositeZombieInRange(Zombie target)
    {
        if (target.LobbyData.IsLock || target.ZombieID >= GameData.MaxZombieID) // the top grade has no next grade
        {
            target.SetCurrentState(ePawnState.Lobby_Stroll);
            return;
        }

        foreach (Zombie zom in currentZombies)
        {
            if (target.ZombieID == zom.ZombieID)
            {
                if (zom.LobbyData.IsLock) continue;
                if (zom.LobbyData.IsDispatched) continue;
                if (zom == target) continue;

                float distance = Mathf.Abs((zom.transform.position - target.transform.position).magnitude);

                if (distance <= zom.BoundRange + 0.25f)
                {
                    CompositeZombie(new Zombie[] { target, zom }, false);
                    return;
                }
            }
        }

        target.SetCurrentState(ePawnState.Lobby_Stroll);
    }

    public void AutoCompositeZombie(out int state)
    {
        Zombie comp1 = null;
        Zombie comp2 = null;

        // 입장한 순서대로 오브젝트가 배치되는 것을 방지하고자 
        // 좀비ID 순서대로 정렬합니다. 
        currentZombies.Sort((Zombie zomS1, Zombie zomS2) => zomS1.ZombieID.CompareTo(zomS2.ZombieID));

        for (int i = 0; i < currentZombies.Count; i++)
        {
            comp1 = currentZombies[i];

            if (comp1.LobbyData.IsLock) continue;
            if (comp1.LobbyData.IsDispatched) continue;
            if (comp1.ZombieID >= GameData.MaxZombieID) continue; // nor does a top-grade pair merge

            for (int j = i + 1; j < currentZombies.Count; j++)
            {
                comp2 = currentZombies[j];

                if (comp1 == comp2) continue;
                if (comp2.LobbyData.IsLock) continue;
                if (comp2.LobbyData.IsDispatched) continue;

                if (comp1.ZombieID == comp2.ZombieID)
                {
                    long neededGold = GameData.ZombieDic[comp1.ZombieID].CompositeCost;
                    if (UserProperty.Gold.Value < neededGold)
                    {
                        state = 2;
                        return;
                    }

                    state = 0;
                    CompositeZombie(new Zombie[] { comp1, comp2 }, true);
                    return;
                }
            }
        }

        state = 1; // 더 합성 가능한 좀비가 없습니다. 
    }

    public void CompositeZombie(Zombie[] zoms, bool isAuto)
    {
        int compLevel1 = zoms[0].ZombieID;
        int compLevel2 = zoms[1].ZombieID;

        if (compLevel1 != compLevel2) return;

        long neededGold = GameData.ZombieDic[compLevel1].CompositeCost;
        if (UserProperty.Gold.Value < neededGold)
        {
            ShowSplash(Lang.Word(40000));
            zoms[0].SetCurrentState(ePawnState.Lobby_Stroll);
            return;
        }

        zoms[1].SetCurrentState(ePawnState.Lobby_Sacrif);

        Vector3 pos = zoms[1].transform.position;

        if (isAuto)
        {
            Vector2 leftPos = zoms[0].transform.position;
            Vector2 rightPos = zoms[1].transform.position;
            // 중간 위치 
            pos = new Vector3((leftPos.x + rightPos.x) * 0.5f, (leftPos.y + rightPos.y) * 0.5f, 0f);

            GameObject autoFxObj = GameObject.Instantiate(FXElements.AutoCompositeFX.gameObject);
            autoFxObj.transform.position = pos;

            FXLobbyAutoComposite fxLobbyAuto = autoFxObj.GetComponent<FXLobbyAutoComposite>();
            fxLobbyAuto.Play(leftPos, rightPos, pos);
        }
        else
        {
            GameObject compositeFxObj = GameObject.Instantiate(FXElements.CompositeFX.gameObject);
            compositeFxObj.transform.position = pos;
            FXDestroySelf compositeFx = compositeFxObj.GetComponent<FXDestroySelf>();
            compositeFx.Play();
        }

        int newLevel = compLevel1 + 1;

        bool isUnlock = false;

        if (newLevel > UserProperty.MaxGradeZombieID)
        {
            UserProperty.MaxGradeZombieID = newLevel;
            isUnlock = true;
        }
        else if (newLevel < UserProperty.MaxGradeZombieID && UnityEngine.Random.value < GameData.UpgradeChance)
        {
            newLevel++;

            GameObject upgradeFxObj = GameObject.Instantiate(FXElements.UpgradeCompositeFX.gameObject);
            upgradeFxObj.transform.position = pos;
            FXDestroySelf upgradeFx = upgradeFxObj.GetComponent<FXDestroySelf>();
            upgradeFx.Play();

            Sound.Fx.Play(eSFXType.UI, "Composite/UI_UpgradeBonus");
        }

        ZombieStatus newZom = GetZombieStatus(newLevel);

        GameObject zomObj = GameObject.Instantiate(newZom.Prefab);
        zomObj.transform.parent = ZombieParent.transform;
        zomObj.transform.position = pos;

        Zombie zomConfig = zomObj.GetComponent<Zombie>();

        AddUserZombies(zomConfig, newZom);

        foreach (Zombie delZom in zoms)
        {
            RemoveUserZombies(delZom);
        }

        zomConfig.gameObject.SetActive(true);
        zomConfig.InitializeState(ePawnState.Lobby_Stroll);

        AddAchieveValueCompositeCount();
        UserProperty.ZombieMakeCountDic[newLevel]++;

        onZombieCompositeMIC.Say(new ZomCompInfo { ZomID = compLevel1, Pos = pos });

        if (isUnlock) onNewZombieArrivedMIC.Say(newLevel);

        Sound.Fx.Play(eSFXType.UI, string.Format("Composite/UI_ZombieComposite_{0}", newLevel - 100)); // 101번 => 00으로 표기 
    }

    public bool ChangeZombieLock(Zombie zom)
    {
        if (RequestDontLockZombie) return false;

        for (int i = 0; i < UserProperty.ZombieList.Count; i++)
        {
            if (zom.LobbyData.Serial == UserProperty.ZombieList[i].Serial)
            {
                bool isLock = !UserProperty.ZombieList[i].IsLock;
                UserProperty.ZombieList[i].IsLock = isLock;
                zom.LobbyData.IsLock = isLock;

                if (isLock)
                {
                    Sound.Fx.Play(eSFXType.UI, "UI_ZombieLock");
                }
                else
                {
                    Sound.Fx.Play(eSFXType.UI, "UI_ZombieUnlock");
                }

                break;
            }
        }

        return true;
    }

    public void SetZombieDisableTouch()
    {
        foreach (Zombie zom in currentZombies)
        {
            zom.LobbyTouchEnable = false;
        }

        VerticalScroller.IsAllowed = false;
    }

    public void SetZombieEnableTouch()
    {
        foreach (Zombie zom in currentZombies)
        {
            zom.LobbyTouchEnable = true;
        }

        if (GameData != null && GameData.IsAllowLobbyScroll == true)
        {
            VerticalScroller.IsAllowed = true;
        }
    }
    #endregion

    #region 재화 
    public bool ChangeGold(long _gold, bool _playSound = true, bool _splash = true)
    {
        if (_gold < 0)
        {
            if (UserProperty.Gold.Value < -_gold)
            {
                return false;
            }
        }

        UserProperty.Gold.Value += _gold;

        if (_gold < 0L)
        {
            if (_playSound)
            {
                float nowTime = Time.realtimeSinceStartup;
                if (lastRequestTimeSFX < nowTime)
                {
                    lastRequestTimeSFX = nowTime;
                    Sound.Fx.Play(eSFXType.UI, "UI_SpendGold");
                }
            }
        }
        else
        {
            if (_playSound)
            {
                Sound.Fx.Play(eSFXType.UI, "Battle_BonusItem_Gold");
            }

            if (_splash)
            {
                ShowSplash(string.Format(Lang.Word(1000002), Lang.Gold(_gold, false)));
            }
        }

        return true;
    }

    float lastRequestTimeSFX;

    public bool ChangeGem(long _gem, bool _playSound = true, bool _splash = true)
    {
        if (_gem < 0)
        {
            if (UserProperty.Gem.Value < -_gem)
            {
                return false;
            }
        }

        UserProperty.Gem.Value += _gem;

        if (_gem < 0)
        {
            if (_playSound)
            {
                Sound.Fx.Play(eSFXType.UI, "UI_SpendGem");
            }
        }
        else
        {
            if (_playSound)
            {
                Sound.Fx.Play(eSFXType.UI, "UI_GetCandy");
            }

            if (_splash)
            {
                ShowSplash(string.Format(Lang.Word(1000001), _gem));
            }
        }

        return true;
    }
    #endregion

    #region Zombie
    public List<ZombieStatus> GetUserZombies()
    {
        List<ZombieStatus> userZom = new List<ZombieStatus>();

        List<ZombieLobbyData> lobbyData = UserProperty.ZombieList;

        for (int i = 0; i < lobbyData.Count; i++)
        {
            int zombieID = lobbyData[i].ID;
            ZombieStatus status = GetZombieStatus(zombieID);
            status.LobbyData = lobbyData[i];
            userZom.Add(status);
        }

        return userZom;
    }
    #endregion

    #region Monster
    public List<MonsterStatus> GetStageMonsters(int _stage)
    {
        List<MonsterStatus> list = new List<MonsterStatus>();

        StageInfoLevelDB data = GameData.StageDic[_stage];

        foreach (int monID in data.MonsterList)
        {
            MonsterStatus monStat = GameData.GetMonsterStatus(monID);

            list.Add(monStat);
        }

        return list;
    }

    public List<MonsterStatus> GetShowdownMonsters(int _stage)
    {
        List<MonsterStatus> list = new List<MonsterStatus>();

        StageInfoLevelDB data = GameData.ShowdownDic[_stage];

        foreach (int monID in data.MonsterList)
        {
            MonsterStatus monStat = GameData.GetMonsterStatus(monID);

            list.Add(monStat);
        }

        return list;
    }
    #endregion

    #region 시간 기록
    public DateTime CurrentTime
    {
        get
        {
            return DateTime.UtcNow;
        }
    }

    public bool IsTimeInitialized { get; set; }
    public DateTime LastRecordTime { get; set; }
    public TimeSpan PlayDuration { get; set; }
    public bool IsPaused { get; set; }

    private TimeSpan lastBattlePlayTime = TimeSpan.Zero;
    public TimeSpan LastBattlePlayTime { get { return lastBattlePlayTime; } }
    public void SetBattlePlayTime(TimeSpan _time)
    {
        lastBattlePlayTime = _time;
    }
    #endregion

    #region App Setting
    public void PauseApp()
    {
        Time.timeScale = 0f;
        IsPaused = true;
    }

    public void ResumeApp()
    {
        Time.timeScale = 1f;
        IsPaused = false;
    }

    public bool IsSafeTime()
    {
        if (UserProperty.LastSavedTime < CurrentTime)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region 싱글턴 
    const string sceneName = "App";
    static App instance;

    public static App Instance
    {
        get
        {
            if (null == instance)
            {
                App[] instances = FindObjectsOfType<App>();
                if (instances.Count() == 1)
                {
                    instance = instances.First();
                }
                else if (instances.Count() > 1)
                {
                    throw new UnityException("App 은 하나만 구동 될 수 있습니다.");
                }
            }

            if (null == instance) { throw new UnityException("App이 구동되지 않음."); }
            return instance;
        }
    }
    #endregion

    #region Mono Main & Sequence

    LogHandler logHandler;

    public bool IsAgreedKR { get; set; }
    public bool IsAgreedEU { get; set; }

    bool isCorrectTable;

    void Awake()
    {
        UIPopupWindow.gameObject.SetActive(false);
        SelectDataWindow.gameObject.SetActive(false);
        BlackMask.SetActive(true);
        Input.multiTouchEnabled = false;
        RequestWaitBackkey++;

        logHandler = new LogHandler();

        CurrentScene = eScene.Initialize;
        TimeErrorCode = eErrorTime.Unknown;
        PhoneInfo.InitializeScreenInfo(MainCamera);
        SetUIRatio();

        Application.targetFrameRate = 60;

        SceneManager.activeSceneChanged += activated;

        Blocker.SetActive(false);
        BlockerNoIndicator.SetActive(false);
        BlockMsg.gameObject.SetActive(false);
    }

    static void activated(Scene previous, Scene current)
    {
        SceneManager.activeSceneChanged -= activated;
        App app = Instance;

        Observable.FromCoroutine(app.operateSystem).Subscribe(_ =>
        {
            if (app.Editor == null) app.main();
            else app.editorMain();
        });
    }

    IEnumerator operateSystem()
    {
        Sound.Creation(this);
        yield return null;

        MonElements = Assets.GetElement<MonsterElements>("MonsterElements");
        ZomElements = Assets.GetElement<ZombieElements>("ZombieElements");
        FXElements = Assets.GetElement<FXElements>("FXElements");
        UIElements = Assets.GetElement<UIElements>("UIElements");
        StageElements = Assets.GetElement<StageElements>("StageElements");
        yield return null;

        Instance.MonElements.CheckIDValid();
        Instance.ZomElements.CheckIDValid();
        yield return null;

        loadGameData();
        yield return null;

        if (!PhoneInfo.IsKRAgreementAccepted) // 우리나라 정보 통신 이용 촉진 및 정보 보호에 대한 법률 준수
        {
            bool needToWaitSplash = false;
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                IsAgreedKR = false;

                needToWaitSplash = true;

                GameObject agreeUIObj = Instantiate(UIElements.AgreementKR.gameObject);
                agreeUIObj.transform.SetParent(transform);
                agreeUIObj.transform.localScale = Vector3.one;
                agreeUIObj.transform.localPosition = Vector3.zero;
                agreeUIObj.SetActive(true);

                SetUIRatio();
                yield return null;
                BlackMask.SetActive(false);
            }
            else
            {
                IsAgreedKR = true;
            }

            while (IsAgreedKR == false) { yield return null; }

            if (needToWaitSplash)
            {
                yield return null;
                Instance.ShowPushConsentResult(true);
                while (instance.UISplash.IsActive)
                {
                    yield return null;
                }
            }
        }

        if (!PhoneInfo.IsEUAgreementAccepted) // EU 국가 일반 데이터 보호법 (GDPR) 준수
        {
            while (string.IsNullOrEmpty(GetNativeInfo.CountryISOCode))
            {
                yield return null;
            }

            if (GetNativeInfo.CountryISOCode == "empty") // 자바에서 정보를 얻어오지 못함. 광고 SDK 초기화 중일 수 있다. 
            {
                Blocker.SetActive(true);
                yield return VelrovoEUIPChecker.CheckEUNetwork();
                yield return null;

                while (VelrovoEUIPChecker.IsInProgress) yield return null;

                Blocker.SetActive(false);
            }

            yield return new WaitForSeconds(0.1f); // 시스템 연산까지 확실히 기다리기 위함. 

            if (PhoneInfo.IsEUCountry())
            {
                IsAgreedEU = false;

                GameObject agreeUIObj = Instantiate(UIElements.AgreementEU.gameObject);
                agreeUIObj.transform.SetParent(transform);
                agreeUIObj.transform.localScale = Vector3.one;
                agreeUIObj.transform.localPosition = Vector3.zero;
                agreeUIObj.SetActive(true);

                SetUIRatio();
                yield return null;
                BlackMask.SetActive(false);
            }
            else
            {
                IsAgreedEU = true;
            }

            while (IsAgreedEU == false) { yield return null; }
        }

        while (!isCorrectTable) { yield return null; }

        BlackMask.SetActive(true);
        Blocker.SetActive(true);

        yield return null;
        yield return null;
    }

    void loadGameData()
    {
        GameData = new GameData();
        bool result = GameData.ParseTables();

        if (result)
        {
            ChangeLanguage(PhoneInfo.Language);
            isCorrectTable = true;
        }
        else
        {
            showCheckDataPopup(() =>
            {
                Blocker.SetActive(true);

                GameObject waitObj = new GameObject("Wait");
                waitObj.UpdateAsObservable().DelaySubscription(TimeSpan.FromSeconds(1.0d)).Subscribe(_ =>
                {
                    Blocker.SetActive(false);

                    loadGameData();

                    GameObject.Destroy(waitObj);
                });
            });
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if ((CurrentPage != null) && (CurrentScene != eScene.Initialize) && (CurrentScene != eScene.Title) && (UserProperty != null) && (UserProperty.Tutorial > 30))
            {
                AddAchieveValuePlayTime();

                if (CurrentScene == eScene.Lobby && NewGamePreserved == false)
                {
                    UserProperty.SaveAllData(true);
                }
            }

            if (Application.isEditor == false && LocalPushMgr != null && CurrentPage != null && CurrentScene != eScene.Initialize)
            {
                LocalPushMgr.RegisterNotification();
            }

            if (CurrentPage != null)
            {
                CurrentPage.OnApplicationFocusOut();
            }

            if (CurrentScene != eScene.Initialize)
            {
                PauseApp();
            }
        }
        else
        {
            LastRecordTime = CurrentTime;

            if ((CurrentPage == null) || (CurrentScene == eScene.Initialize))
                return;

            if (CurrentScene != eScene.Battle)
            {
                ResumeApp();
            }

            if (UserProperty != null)
            {
                ApplyUserSetting();
            }

            if (CurrentPage != null)
            {
                CurrentPage.OnApplicationWakeUp();
            }
        }
    }

    public void CheckEnvironment()
    {
        CheckTime();
        CheckNetwork();
    }

    void OnApplicationQuit()
    {
        if ((Application.isEditor == false) && (NewGamePreserved == false) && (CurrentPage != null) && (CurrentScene == eScene.Lobby))
        {
            UserProperty.SaveAllData(true);
        }

        PlayerPrefs.Save();

        LocalPushMgr.RegisterNotification();
    }
    #endregion

    #region User Property 셋팅
    public void InitializeUserProperty()
    {
        UserProperty = new UserProperty();
        UserProperty.LoadUserProperty();
        GameData.RefreshStatusValues();
        ApplyUserSetting();
    }

    public void ApplyUserSetting()
    {
        if (UserProperty.EnergySave == (int)eSaveModeCondition.PefectSmooth)
        {
            Application.targetFrameRate = 60;
        }
        else if (UserProperty.EnergySave == (int)eSaveModeCondition.Smooth)
        {
            Application.targetFrameRate = 30;
        }
        else if (UserProperty.EnergySave == (int)eSaveModeCondition.Normal)
        {
            Application.targetFrameRate = 15;
        }

        if (UserProperty.PreventSleep)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
    #endregion

    #region 로컬라이징
    private const double kilo = 1000d;
    private const double kilo10 = 10000d;
    private const double kilo100 = 100000d;
    private const double mill = 1e+06;
    private const double mill100 = 1e+08;
    private const double bill = 1e+09;
    private const double bill100 = 1e+11;

    public Localize Lang { get; private set; }
    private Broadcaster<eLang>.MIC onChangeLang = new Broadcaster<eLang>.MIC();
    public Broadcaster<eLang> OnChangeLang { get { return onChangeLang.Broadcaster; } }
    public Dictionary<eLang, string> LanguageWord = new Dictionary<eLang, string>()
    {
        { eLang.EN,       "English" },
        { eLang.JP,       "日本語" },
        { eLang.ZhHant,   "繁體"    },
        { eLang.KR,       "한국어"  },
        { eLang.DE,       "Deutsch" },
        { eLang.FR,       "Français" },
        { eLang.ZhHans,   "简体"    },
        { eLang.ES,       "Español" },
        { eLang.HI,       "हिन्दी"    },
        { eLang.RU,       "Русский" },
        { eLang.TH,       "ภาษาไทย"    }
    };

    public void ChangeLanguage(eLang _lang)
    {
        Lang = new Localize(_lang);
        onChangeLang.Say(_lang);
        PhoneInfo.Language = _lang;
    }

    public class Localize
    {
        eLang lang;
        Dictionary<int, string> words = new Dictionary<int, string>();

        public Localize(eLang _lang)
        {
            lang = _lang;
            words.Clear();

            foreach (KeyValuePair<int, LocalizeDB> pair in App.Instance.GameData.LocalizeDic)
            {
                words.Add(pair.Key, pair.Value.Word[lang]);
            }
        }

        public eLang Current { get { return lang; } }

        public string Word(int stringID)
        {
            return words[stringID];
        }

        string formatScaled(double digit, double unit, double wholeFrom, int wordID, string separator)
        {
            double scaled = digit / unit;
            string numberFormat = digit >= wholeFrom ? "{0:#,###}" : "{0:#,###.#}";

            return string.Format(numberFormat + separator + "{1}", scaled, Word(wordID));
        }

        public string Unit(float digit)
        {
            if (digit >= bill) return formatScaled(digit, bill, bill100, 2000003, "");
            if (digit >= mill) return formatScaled(digit, mill, mill100, 2000002, "");
            if (digit >= kilo10) return formatScaled(digit, kilo, kilo100, 2000001, "");

            return string.Format("{0:#,###}", digit);
        }

        public string Unit(long digit)
        {
            if (digit >= bill) return formatScaled(digit, bill, bill100, 2000003, "");
            if (digit >= mill) return formatScaled(digit, mill, mill100, 2000002, "");
            if (digit >= kilo10) return formatScaled(digit, kilo, kilo100, 2000001, "");

            return string.Format("{0:#,###}", digit);
        }

        public string Gold(long digit, bool toShort = true)
        {
            if (digit >= bill) return formatScaled(digit, bill, bill100, 2000003, " ");

            if (toShort)
            {
                if (digit >= mill) return formatScaled(digit, mill, mill100, 2000002, " ");
                if (digit >= kilo10) return formatScaled(digit, kilo, kilo100, 2000001, " ");
            }

            return string.Format("{0:#,##0}", digit);
        }

        public string TimeMinToHH(int digit)
        {
            int hours = (int)TimeSpan.FromMinutes(digit).TotalHours;

            if (hours != 0)
            {
                return string.Format(Word(30001), hours);
            }

            return string.Format(Word(30002), digit);
        }

        public string TimeSecToHHMMSS(int digit)
        {
            TimeSpan time = TimeSpan.FromSeconds(digit);

            string hourText = time.TotalHours >= 1 ? string.Format("{0:00}:", (int)time.TotalHours) : string.Empty;
            string minuteText = string.Format("{0:00}:", time.Minutes);
            string secondText = string.Format("{0:00}", time.Seconds);

            return string.Format("{0}{1}{2}", hourText, minuteText, secondText);
        }

        public string TimeMinToHHMM(int digit)
        {
            TimeSpan time = TimeSpan.FromMinutes(digit);
            int hours = (int)time.TotalHours;
            int minutes = time.Minutes;

            if (hours != 0 && minutes != 0)
            {
                string both = string.Format("{0} {1}", Word(30001), Word(30002).Replace("{0}", "{1}"));
                return string.Format(both, hours, minutes);
            }

            if (hours != 0)
            {
                return string.Format(Word(30001), hours);
            }

            return string.Format(Word(30002), minutes);
        }
    }
    #endregion

    #region UI 표시 

    Queue<UIWindowInfo> popupWindowQueue = new Queue<UIWindowInfo>();
    Color criColor = new Color(0.87f, 0.335f, 0.335f);
    Color traitColor = new Color(0.29411766f, 0.7372549f, 0.7764706f);

    public void ShowDmgPopMsg(float damage, Vector3 hitPos)
    {
        var popNumber = UIPopMsg.ActiveCount;
        float limit;
        if (popNumber > 20)
        {
            limit = 0.1f;
        }
        else
        {
            limit = 0.35f;
        }

        if (UIPopMsg.isBusy) { return; }
        ShowPopMsg(Lang.Unit((long)damage), 8, Color.white, hitPos, UIPopupMsgElement.eMoveType.Up, limit, 0.5f);
    }

    public void ShowTraitDmgPopMsg(float damage, Vector3 hitPos)
    {
        var popNumber = UIPopMsg.ActiveCount;

        float limit;
        if (popNumber > 15)
        {
            limit = 0.2f;
        }
        else
        {
            limit = 0.3f;
        }

        if (popNumber > 20) return;

        ShowPopMsg(Lang.Unit((long)damage), 8, traitColor, hitPos, UIPopupMsgElement.eMoveType.Up, limit, 0.33f);
    }

    public void ShowCriDmgPopMsg(float damage, Vector3 hitPos)
    {
        var popNumber = UIPopMsg.ActiveCount;

        float limit;
        if (popNumber > 20)
        {
            limit = 0.1f;
        }
        else
        {
            limit = 0.3f;
        }

        if (UIPopMsg.isBusy) { return; }
        ShowPopMsg(Lang.Unit((long)damage), 10, criColor, hitPos, UIPopupMsgElement.eMoveType.Up, limit, 0.5f);
    }

    public void ShowPopMsg(string msgText, int fontSize, Color fontColor, Vector2 popPos, UIPopupMsgElement.eMoveType moveType, float lifeTime = 1f, float moveSpeed = 1f)
    {
        UIPopupMsgElement pop = UIPopMsg.ShowPopMsg(msgText);
        pop.FontSize = fontSize;
        pop.FontColor = fontColor;
        pop.transform.position = popPos;
        pop.MoveSpeed = moveSpeed;
        pop.LifeTime = lifeTime;
        pop.gameObject.SetActive(true);

        if (UIPopMsg.ActiveCount > 20)
        {
            moveType = UIPopupMsgElement.eMoveType.Stop;
        }

        pop.TextShowEvent(moveType).Subscribe(_ =>
        {
            if (UIPopMsg.isBusy)
            {
                pop.gameObject.SetActive(false);
                UIPopMsg.PushPopMsg(pop);
            }
            else
            {
                FadeOutWindow(pop.gameObject, 36f, false).Subscribe(end =>
                {
                    UIPopMsg.PushPopMsg(pop);
                });
            }
        });
    }

    public void ShowSplash(string spText)
    {
        UISplash.ShowSplash(spText);
    }

    public void ShowPopupWindow(UIWindowInfo popupInfo)
    {
        if ((popupWindowQueue.Count == 0) || ((popupWindowQueue.Count > 0) && !UIPopupWindow.gameObject.activeSelf))
        {
            popupWindowQueue.Enqueue(popupInfo);
            SetZombieDisableTouch();

            UIPopupWindow.SetText(popupInfo);
            
            List<IDisposable> disposer = new List<IDisposable>();

            Action<bool> close = backKey =>
            {
                if (!backKey)
                {
                    BackKeyExecute.Pop();
                }

                UIPopupWindow.gameObject.SetActive(false);

                Sound.Fx.Play(eSFXType.UI, "UI_ListClose");

                popupWindowQueue.Dequeue();

                // Touch comes back before the next popup, which takes it away again.
                SetZombieEnableTouch();

                if (popupWindowQueue.Count > 0)
                {
                    var waiting = popupWindowQueue.ToArray();
                    popupWindowQueue.Clear();
                    foreach (var info in waiting) ShowPopupWindow(info);
                }

                for (int i=0; i<disposer.Count; i++)
                {
                    disposer[i].Dispose();
                }
            };

            if (UIPopupWindow.LBttnAction != null)
            {
                IDisposable d = UIPopupWindow.LButton.OnClickAsObservable().First().Subscribe(x =>
                {
                    UIPopupWindow.LBttnAction();
                    close(false);
                });

                disposer.Add(d);
            }

            if (UIPopupWindow.MBttnAction != null)
            {
                IDisposable d = UIPopupWindow.MButton.OnClickAsObservable().First().Subscribe(x =>
                {
                    UIPopupWindow.MBttnAction();
                    close(false);
                });

                disposer.Add(d);
            }

            if (UIPopupWindow.RBttnAction != null)
            {
                IDisposable d = UIPopupWindow.RButton.OnClickAsObservable().First().Subscribe(x =>
                {
                    UIPopupWindow.RBttnAction();
                    close(false);
                });

                disposer.Add(d);
            }

            BackKeyExecute.Push(() =>
            {
                Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");

                popupInfo.BackAction();
                close(true);
            });

            Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

            UIPopupWindow.gameObject.SetActive(true);
        }
        else
        {
            popupWindowQueue.Enqueue(popupInfo);
        }
    }

    public void ShowGameExitWindow(Action backAction, bool showMoreGames = false)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) return;

        SystemLanguage systemLaguage = Application.systemLanguage;
        if (!gameExitText.ContainsKey(systemLaguage))
        {
            systemLaguage = SystemLanguage.English;
        }

        if (Lang != null)
        {
            gameExitText[systemLaguage][0] = Lang.Word(90000003);
            gameExitText[systemLaguage][1] = Lang.Word(90000022);
            gameExitText[systemLaguage][2] = Lang.Word(90002);
        }

        UIWindowInfo exitInfo = new UIWindowInfo
        {
            Title = gameExitText[systemLaguage][0],
            Content = gameExitText[systemLaguage][1],
        };

        exitInfo.IsQuitGameWindow = true;

        exitInfo.LBttnText = gameExitText[systemLaguage][0];
        exitInfo.LBActive = true;
        exitInfo.LBttnAction = () =>
        {
            if (CurrentScene == eScene.Lobby && UserProperty != null)
            {
                UserProperty.SaveAllData(false);
            }
            Application.Quit();
        };

        if (showMoreGames)
        {
            exitInfo.UseMargin = true;
            exitInfo.MBttnText = "More\nGames";
            exitInfo.MBActive = true;
            exitInfo.MBttnAction = () =>
            {
                OpenVelrovoMoreGames();
            };
        }

        exitInfo.RBActive = true;
        exitInfo.RBttnText = gameExitText[systemLaguage][2];
        exitInfo.RBttnAction = backAction;
        exitInfo.BackAction = backAction;
        exitInfo.WidthSize = showMoreGames ? 140 : 120;
        exitInfo.HeightSize = 80;

        ShowPopupWindow(exitInfo);
    }

    Dictionary<SystemLanguage, string[]> gameExitText = new Dictionary<SystemLanguage, string[]>
    {
        {SystemLanguage.Korean,     new string[]{"게임 종료", "게임을 종료하시겠습니까?", "취소" } },
        {SystemLanguage.English,    new string[]{"Exit Game", "Do you want to exit game?", "Cancel" } },
    };

    public void CloseQuitGameWindow()
    {
        if (popupWindowQueue.Count > 0)
        {
            UIWindowInfo currentWindow = popupWindowQueue.Peek();
            if (UIPopupWindow.gameObject.activeSelf && currentWindow.IsQuitGameWindow)
            {
                UIPopupWindow.RButton.onClick.Invoke();
            }
        }
    }

    public void ShowOneButtonPopup(string title, string content, string button, Action onClose, bool isShowButtonOnlyForAndroid = false, int _height = 120)
    {
        BlockerNoIndicator.SetActive(true);

        UIWindowInfo errorWindow = new UIWindowInfo
        {
            Title = title,
            Content = content,
        };

        errorWindow.UseMargin = false;
        errorWindow.MBActive = false;
        errorWindow.RBActive = false;

        if (isShowButtonOnlyForAndroid)
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                errorWindow.LBActive = true;
                errorWindow.LBttnText = button;
                errorWindow.LBttnAction = () =>
                {
                    BlockerNoIndicator.SetActive(false);
                    onClose();
                };
            }
            else
            {
                errorWindow.LBActive = false;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(button))
            {
                errorWindow.LBActive = true;
                errorWindow.LBttnText = button;
                errorWindow.LBttnAction = () =>
                {
                    BlockerNoIndicator.SetActive(false);
                    onClose();
                };
            }
            else
            {
                errorWindow.LBActive = false;
            }
        }


        errorWindow.WidthSize = 135;
        errorWindow.HeightSize = _height;
        errorWindow.BackAction = () =>
        {
            errorWindow.LBttnAction();
        };

        ShowPopupWindow(errorWindow);
    }

    public void ShowPushConsentResult(bool forceAgree = false)
    {
        if (PhoneInfo.Language == eLang.KR)
        {
            // 정통망 홍보 심의 회신에 따름 
            string date = "{0}년 {1}월 {2}일\n [전국좀비자랑] 푸시 알림 수신 동의";
            string confirm = " {0}되었습니다.";

            DateTime now = DateTime.Now;
            date = string.Format(date, now.Year, now.Month, now.Day);

            if (forceAgree || UserProperty.PushNotice)
            {
                confirm = string.Format(confirm, "처리");
            }
            else
            {
                confirm = string.Format(confirm, "거부");
            }

            ShowSplash(date + confirm);
        }
    }

    public void ShowRatePopup()
    {
        if (UserProperty.DidRating) return;

        BlockerNoIndicator.SetActive(true);

        Action onRemind = () =>
        {
            BlockerNoIndicator.SetActive(false);
        };

        Action onDeclined = () =>
        {
            UserProperty.DidRating = true;
            UserProperty.SaveAllData(false);
            BlockerNoIndicator.SetActive(false);
        };

        Action onRated = () =>
        {
            UserProperty.DidRating = true;
            UserProperty.SaveAllData(false);
            BlockerNoIndicator.SetActive(false);
        };

        string androidAppUrl = "market://details?id=APP_PACKAGE_ID";

        UIWindowInfo rateWindow = new UIWindowInfo
        {
            Title = Lang.Word(80000001),
            Content = Lang.Word(80000002),
            UseMargin = true,
        };

        rateWindow.LBActive = true;
        rateWindow.LBttnText = Lang.Word(80000003);
        rateWindow.LBttnAction = () =>
        {
            onRemind();
        };

        rateWindow.MBActive = true;
        rateWindow.MBttnText = Lang.Word(80000004);
        rateWindow.MBttnAction = () =>
        {
            onDeclined();
        };

        rateWindow.RBActive = true;
        rateWindow.RBttnText = Lang.Word(80000005);
        rateWindow.RBttnAction = () =>
        {
            onRated();
            Application.OpenURL(androidAppUrl);
        };

        rateWindow.WidthSize = 150;
        rateWindow.HeightSize = 90;
        rateWindow.BackAction = () =>
        {
            rateWindow.LBttnAction();
        };

        ShowPopupWindow(rateWindow);
    }

    void showCheckDataPopup(Action onRetry)
    {
        Blocker.SetActive(false);
        Dictionary<SystemLanguage, string[]> contents = new Dictionary<SystemLanguage, string[]>
        {
            {SystemLanguage.Korean,  new string[]{ "게임 데이터 오류", "게임 데이터에 문제가 있습니다.\n게임을 다시 설치해주세요.", "게임종료", "다시시도", "문의하기" } },
            {SystemLanguage.English, new string[]{ "Invalid Game Data", "Something wrong to load game data.\nReinstall App, please.", "Quit", "Try Again", "Ask" } },
        };

        SystemLanguage lang = Application.systemLanguage;
        if (!contents.ContainsKey(lang))
        {
            lang = SystemLanguage.English;
        }

        UIWindowInfo dataErrorInfo = new UIWindowInfo()
        {
            Title = contents[lang][0],
            Content = contents[lang][1],
        };
        dataErrorInfo.LBttnText = contents[lang][2];
        dataErrorInfo.LBActive = true;
        dataErrorInfo.LBttnAction = () =>
        {
            ShowGameExitWindow(() =>
            {
                showCheckDataPopup(onRetry);
            });
        };

        dataErrorInfo.UseMargin = true;
        dataErrorInfo.MarginPos = 1;
        dataErrorInfo.MBActive = true;
        dataErrorInfo.MBttnText = contents[lang][3];
        dataErrorInfo.MBttnAction = () =>
        {
            onRetry();
        };

        dataErrorInfo.RBActive = true;
        dataErrorInfo.RBttnText = contents[lang][4];
        dataErrorInfo.RBttnAction = () =>
        {
            Blocker.SetActive(true);

            if (Application.systemLanguage == SystemLanguage.Korean)
                Application.OpenURL("https://support.example/hc/ko");
            else
                Application.OpenURL("https://support.example/hc/en-us");

            // Back from the support page, the popup comes again to retry or quit.
            showCheckDataPopup(onRetry);
        };

        dataErrorInfo.BackAction = () =>
        {
            ShowGameExitWindow(() =>
            {
                showCheckDataPopup(onRetry);
            });
        };

        dataErrorInfo.WidthSize = 155;
        dataErrorInfo.HeightSize = 100;

        RequestWaitBackkey = 0;
        ShowPopupWindow(dataErrorInfo);
    }

    public void RequestCrossPromotionMoreGame()
    {
        if (IsLoadedCrossPromotion_MoreGame)
        {
            if (CrossPromotionMoreWindow.IsConditionAllGreen)
            {
                CrossPromotionMoreWindow.ShowMoreGame();
            }
        }
    }

    public void RequestCrossPromotionOneGame()
    {
        if (IsLoadedCrossPromotion_OneGame)
        {
            CrossPromotionOneWindow.ShowAD();
        }
    }

    public IObservable<Unit> FadeInWindow(GameObject window, float speed = 16.0f, bool needBlock = true)
    {
        IObservable<Unit> fadeIn = Observable.Create<Unit>(observer =>
        {
            GraphicRaycaster[] AllRaycasters = null;

            if (needBlock)
            {
                AllRaycasters = FindObjectsOfType<GraphicRaycaster>();
                for (int i = 0; i < AllRaycasters.Length; i++)
                {
                    AllRaycasters[i].enabled = false;
                }
            }

            RequestWaitBackkey++;

            FadeInWindow fadeInWindow = new FadeInWindow(window, speed);

            var fadeInCancel = Observable.FromMicroCoroutine(fadeInWindow.UIPlayFadeIn).Subscribe(_ =>
            {
                if (needBlock)
                {
                    for (int i = 0; i < AllRaycasters.Length; i++)
                    {
                        if (null != AllRaycasters[i])
                        {
                            AllRaycasters[i].enabled = true;
                        }
                    }
                }

                RequestWaitBackkey--;

                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            });

            return Disposable.Create(() =>
            {
                fadeInCancel.Dispose();
            });
        });

        return fadeIn;
    }

    public IObservable<Unit> FadeOutWindow(GameObject window, float speed = 24f, bool needBlock = true)
    {
        IObservable<Unit> fadeOut = Observable.Create<Unit>(observer =>
        {
            GraphicRaycaster[] AllRaycasters = null;

            if (needBlock)
            {
                AllRaycasters = FindObjectsOfType<GraphicRaycaster>();
                for (int i = 0; i < AllRaycasters.Length; i++)
                {
                    AllRaycasters[i].enabled = false;
                }
            }

            RequestWaitBackkey++;

            FadeOutWindow fadeOutWindow = new FadeOutWindow(window, speed);

            var fadeOutCancel = Observable.FromMicroCoroutine(fadeOutWindow.UIPlayFadeOut).Subscribe(_ =>
            {
                if (needBlock)
                {
                    for (int i = 0; i < AllRaycasters.Length; i++)
                    {
                        if (null != AllRaycasters[i])
                        {
                            AllRaycasters[i].enabled = true;
                        }
                    }
                }

                RequestWaitBackkey--;

                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            });

            return Disposable.Create(() =>
            {
                fadeOutCancel.Dispose();
            });
        });

        return fadeOut;
    }

    public void SetUIRatio()
    {
        if (PhoneInfo.ScreenMatchValue == 0f) return;

        float ratio = PhoneInfo.ScreenMatchValue;

        var canvasScalers = FindObjectsOfType<CanvasScaler>();
        for (int i = 0; i < canvasScalers.Length; i++)
        {
            canvasScalers[i].matchWidthOrHeight = ratio;
        }
    }

    public void SetCameraFarClipCrop()
    {
        MainCamera.farClipPlane = 6f;
    }

    public void SetCameraFarClipRestore()
    {
        MainCamera.farClipPlane = 50f;
    }
    #endregion
}
