/*
 * Runs one zombie pawn in two scenes: in the lobby it can be picked, dragged and toggled locked by
 * a long or hard press, and in battle it is launched, hits monsters to spend attack charges, and
 * applies a trait effect on hit or on death. SetZombieStatus must run first; it copies stats,
 * turns the trait factor into ratios or chances, builds the child objects for the current scene
 * and registers that scene's states. In battle, SetZombieFirmUpStatus layers bonuses on top,
 * OnStageChange(Ready) stores the parent and enters Spawn, and Launch refills remainAttCount from
 * AttackCount. Collision callbacks feed AttackMonster, which spends charges and switches to Death
 * at zero. Trait FX come from a stack pool that getTraitFX pops and the hit traits push back when
 * their FX finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class Zombie : Pawn
{
    /// <summary>
    /// Set by freeze and cleared when its subscription fires; while true, AttackByCollisionEnter
    /// ignores monster contacts.
    /// </summary>
    bool isFreeze;
    public bool IsFreeze { get { return isFreeze; } }
    /// <summary>
    /// Counted up by corUpdateFreezeTime until it reaches 1 second, and reset to 0 by the freeze
    /// restore callback.
    /// </summary>
    float freezeElapsedTime;

    /// <summary>
    /// True while a push coroutine is damping the rigidbody; every push method returns early while
    /// it is set, so pushes never overlap.
    /// </summary>
    bool isPushed;
    public bool IsPushed { get { return isPushed; } }

    /// <summary>
    /// Subscription made by freeze; corUpdateFreezeTime disposes it early when charges run out or
    /// the zombie dies, which skips the restore callback.
    /// </summary>
    System.IDisposable canceler;

    /// <summary>
    /// Parent captured on stage Ready and restored in Launch.
    /// </summary>
    Transform zombieParent;

    #region ├ Properties ┤
    public int ZombieID { get; set; }
    public int TypeLevel { get; set; }
    public ZombieLobbyData LobbyData { get; set; }
    public int[] SpawnCoord { get; set; }
    public Rigidbody2D Rb { get; set; }
    public bool LobbyTouchEnable { get; set; }
    #region ▶ Trait Affects
    /// <summary>
    /// Said once the ExploDeath splash coroutine has finished hitting, exposed to listeners as
    /// OnFinishDeadTypeTrait.
    /// </summary>
    private Broadcaster.MIC onFinishDeadTypeTraitMIC = new Broadcaster.MIC();
    public Broadcaster OnFinishDeadTypeTrait { get { return onFinishDeadTypeTraitMIC.Broadcaster; } }
    public FXDeactiveSelf LaunchRocket { get; set; }
    public FXDeactiveSelf LaunchDeriveRocket { get; set; }
    public GameObject LockObj { get; set; }
    public FXDeactiveSelf LockFX { get; set; }
    public FXDeactiveSelf UnLockFX { get; set; }
    public UIAttackCount AttackCountIcon { get; set; }
    public eTraitType TraitType { get; private set; }
    public float TraitFactor { get; private set; }
    /// <summary>
    /// Never null after SetZombieStatus: a no-op unless a hit trait replaced it, so
    /// AttackByCollisionEnter calls it on every monster contact with the contact point.
    /// </summary>
    public System.Action<Vector2> TraitHitAffect { get; private set; }
    /// <summary>
    /// Set only for the ExploDeath trait; HasTraitDeathAffect tells callers whether there is
    /// anything to invoke.
    /// </summary>
    public System.Action TraitDeathAffect { get; private set; }
    public bool HasTraitDeathAffect { get; private set; }
    /// <summary>
    /// Created only in the Battle branch of SetZombieStatus, so trait methods that pop from it are
    /// battle-only.
    /// </summary>
    public Stack<ZombieTraitAffect> TraitFXPool { get; private set; }
    /// <summary>
    /// Set before TraitHitAffect runs, so hit traits act on the monster that was just struck.
    /// </summary>
    Monster lastCrashedMonster;
    /// <summary>
    /// Both crit values are only written in SetZombieFirmUpStatus; before that they are 0 and
    /// Random.value &lt; 0 never rolls a crit.
    /// </summary>
    float CriticalChance;
    float CriticalRatio;
    /// <summary>
    /// Trait bonuses as fractions (factor 20 becomes 0.2); they stay 0 unless the matching trait
    /// type writes them, and are added to the battle bonuses in SetZombieFirmUpStatus.
    /// </summary>
    float traitAtkPower;
    float traitMoveSpeed;
    int traitAtkCount;
    float traitCriChance;
    float traitCriRatio;
    #endregion

    public CircleCollider2D ZomCollider { get; private set; }

    private Vector3 lastPos;

    /// <summary>
    /// Charges left in the current launch; checks use &lt;= 0, so values below zero still count as
    /// empty.
    /// </summary>
    int remainAttCount;
    public int RemainAttCount { get { return remainAttCount; } }

    /// <summary>
    /// Keyed by the monster's instance ID: seconds of continuous contact since the last hit.
    /// Removing an entry lets OnCollisionStay2D hit that monster again.
    /// </summary>
    Dictionary<int, float> contactTime = new Dictionary<int, float>();

    bool isDrag;
    public bool IsOnTouched { get { return firstTouched; } }
    float touchTime;
    public float DragedDist { get { return dragedDist; } }
    public float LockDragThreshold { get { return lockDragThreshold; } }
    public float TouchTime { get { return touchTime; } }
    bool firstTouched;
    Vector3 firstTouchPos = Vector3.zero;
    Vector3 firstTouchZombiePos = Vector3.zero;
    /// <summary>
    /// World units per screen pixel, used to turn a pointer offset in pixels into a world-space
    /// drag offset.
    /// </summary>
    float screenWorldRate = 1;
    /// <summary>
    /// Pixel distance separating a hold from a drag; 25 until Initialize replaces it with 0.15 inch
    /// of the screen's DPI.
    /// </summary>
    float lockDragThreshold = 25;
    float dragedDist;
    #endregion

    private void Awake()
    {
        // Example: a 1080x1920 screen with orthographicSize 5 gives rate 0.5625, half width
        // 2.8125, full width 5.625 units.
        float canvasScreenRate = (float)Screen.width / (float)Screen.height; // 화면 너비 / 높이
        float cameraHalfSize = App.Instance.MainCamera.orthographicSize; // 카메라 절반 높이
        float cameraHalfWidth = cameraHalfSize * canvasScreenRate; // 카메라 절반 너비
        float cameraWidth = cameraHalfWidth * 2; // 카메라 너비
        // Continuing the example, 5.625 / 1080 is about 0.0052 world units per pixel.
        screenWorldRate = cameraWidth / (Screen.width);
    }

    /// <summary>
    /// Caches the collider and rigidbody, takes the bound radius from the collider, and hides the
    /// object until it is shown by a scene.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        ZomCollider = GetComponent<CircleCollider2D>();
        boundRange = ZomCollider.radius;
        gameObject.SetActive(false);
        Rb = GetComponent<Rigidbody2D>();
        // Example: 400 DPI gives a 60 pixel threshold.
        lockDragThreshold = PhoneInfo.DPI * 0.15f;
    }

    /// <summary>
    /// Entry point for a new zombie; it calls Initialize itself, so it must run before any method
    /// that needs Rb, ZomCollider or the scene-built children.
    /// </summary>
    public void SetZombieStatus(ZombieStatus info, eScene scene)
    {
        Initialize();
        // Only the Lobby branch turns the collider back on; the Battle branch leaves it off here.
        ZomCollider.enabled = false;
        currentScene = scene;
        ZombieID = info.ID;
        if (currentScene == eScene.Lobby) LobbyData = info.LobbyData;
        TypeLevel = info.Level;
        moveSpeed = info.MoveSpeed;
        attackPower = info.AttackPower;
        attackCount = info.AttackCount;


        #region ▶ Trait
        TraitType = info.TraitType;
        TraitFactor = info.TraitFactor;
        // Default no-op so hits without a hit trait still have something to invoke.
        TraitHitAffect = v2 => { return; };
        HasTraitDeathAffect = false;
        // Stat traits only store a bonus for SetZombieFirmUpStatus. AddAttCount rounds the factor
        // to whole charges (1.6 gives 2); the others scale by 0.01, so Faster with factor 20 adds
        // 20% move speed.
        if (TraitType == eTraitType.AddAttCount)
        {
            traitAtkCount = Mathf.RoundToInt(TraitFactor);
        }
        else if (TraitType == eTraitType.Faster)
        {
            traitMoveSpeed = TraitFactor * 0.01f;
        }
        else if (TraitType == eTraitType.AddAttPower)
        {
            traitAtkPower = TraitFactor * 0.01f;
        }else if (TraitType == eTraitType.AddCriChance)
        {
            traitCriChance = TraitFactor * 0.01f;
        }
        else if (TraitType == eTraitType.AddCriPower)
        {
            traitCriRatio = TraitFactor * 0.01f;
        }
        else if (TraitType == eTraitType.Splash)
        {
            // Hit traits turn TraitFactor into a chance: factor 30 becomes 0.3 and the effect
            // fires when Random.value <= 0.3.
            TraitFactor *= 0.01f;
            TraitHitAffect = traitAffectSplash;
        }
        else if (TraitType == eTraitType.CrossSplash)
        {
            TraitFactor *= 0.01f;
            TraitHitAffect = traitAffectCrossSplash;
        }
        else if (TraitType == eTraitType.Death)
        {
            TraitFactor *= 0.01f;
            TraitHitAffect = traitAffectDeath;
        }
        else if (TraitType == eTraitType.DotDamage)
        {
            TraitFactor *= 0.01f;
            TraitHitAffect = traitAffectDotDamage;
        }
        else if (TraitType == eTraitType.ExploDeath)
        {
            // For ExploDeath the scaled factor is a damage multiplier on attackPower, not a
            // chance.
            TraitFactor *= 0.01f;
            TraitDeathAffect = traitAffectExploDeath;
            HasTraitDeathAffect = true;
        }

        App app = App.Instance;
        if (currentScene == eScene.Lobby)
        {
            ZomCollider.enabled = true;
            // A larger radius widens the area that OnMouseDown and OnMouseDrag respond to.
            ZomCollider.radius += 0.15f;
            LobbyTouchEnable = true;
            // Lock marker and both FX are children of the zombie, so they follow it while it
            // strolls or is dragged.
            LockObj = Instantiate(app.FXElements.ZombieLockObject);
            LockObj.transform.parent = transform;
            LockObj.transform.localPosition = new Vector3(-0.3f, -0.45f);
            LockObj.SetActive(false);
            var obj = Instantiate(app.FXElements.ZombieLockFX.gameObject);
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            LockFX = obj.GetComponent<FXDeactiveSelf>();
            var uObj = Instantiate(app.FXElements.ZombieUnLockFX.gameObject);
            uObj.transform.parent = transform;
            uObj.transform.localPosition = Vector3.zero;
            UnLockFX = uObj.GetComponent<FXDeactiveSelf>();

            // Shows the marker and plays the lock or unlock FX that matches the stored lock flag.
            displayLockInfo();
        }
        else if (currentScene == eScene.Battle)
        {
            LobbyTouchEnable = false;

            #region ├ Add Rocket FXs
            GameObject launchFX = Instantiate(app.FXElements.ZomRocketFX.gameObject);
            launchFX.transform.parent = transform;
            launchFX.transform.rotation = transform.rotation;
            launchFX.transform.position = transform.position;
            LaunchRocket = launchFX.GetComponent<FXDeactiveSelf>();

            // The derive rocket FX exists only when DeriveChance is above 0; otherwise
            // LaunchDeriveRocket stays null.
            if (App.Instance.GameData.BattleStatusDic[eBattleStatus.DeriveChance] > 0)
            {
                GameObject deriveFX = Instantiate(app.FXElements.ZomDeriveRocketFX.gameObject);
                deriveFX.transform.parent = transform;
                deriveFX.transform.rotation = transform.rotation;
                deriveFX.transform.position = transform.position;
                LaunchDeriveRocket = deriveFX.GetComponent<FXDeactiveSelf>();
            }
            #endregion

            #region ├ AttackCount Icon
            GameObject attackCountObj = Instantiate(app.FXElements.AttackCount.gameObject);
            attackCountObj.transform.parent = transform;
            AttackCountIcon = attackCountObj.GetComponent<UIAttackCount>();
            // Places the charge icon 0.33 units below the zombie's bottom and keeps it hidden
            // until something activates it.
            Vector3 attackCountPos = BottomPos;
            attackCountPos.y -= 0.33f;
            attackCountObj.transform.position = attackCountPos;
            AttackCountIcon.gameObject.SetActive(false);
            #endregion

            #region ├ Trait FX Pool
            TraitFXPool = new Stack<ZombieTraitAffect>();
            GameObject traitPoolObj = new GameObject("Trait FX Pool");
            // The pool hangs under the zombie's parent rather than the zombie, so idle FX do not
            // move with it.
            traitPoolObj.transform.SetParent(transform.parent);
            System.Action<GameObject, int> allocateTraitFX = (fxObj, allocFirst) =>
            {
                for (int i = 0; i < allocFirst; i++)
                {
                    GameObject newTraitObj = Instantiate(fxObj);
                    newTraitObj.transform.SetParent(traitPoolObj.transform);
                    TraitFXPool.Push(newTraitObj.GetComponent<ZombieTraitAffect>());
                    newTraitObj.SetActive(false);
                }
            };

            // The pool gets one FX per possible hit: base attack count, plus the count bonus from
            // the trait, plus the battle bonus. Example: 3 + 1 + 2 gives 6 nodes. getTraitFX pops
            // and each FX is pushed back when it finishes, so hits that cost no charge reuse them.
            int firmAtkCount = Mathf.RoundToInt(App.Instance.GameData.BattleStatusDic[eBattleStatus.AtkCount]);
            int poolNodes = attackCount + traitAtkCount + firmAtkCount;
            if (TraitType == eTraitType.Splash)
            {
                allocateTraitFX(app.FXElements.ZombieSplashFX.gameObject, poolNodes);
            }
            else if (TraitType == eTraitType.CrossSplash)
            {
                allocateTraitFX(app.FXElements.ZombieCrossSplashFX.gameObject, poolNodes);
            }
            else if (TraitType == eTraitType.Death)
            {
                allocateTraitFX(app.FXElements.ZombieDeathTraitFX.gameObject, poolNodes);
            }
            else if (TraitType == eTraitType.DotDamage)
            {
                allocateTraitFX(app.FXElements.ZombieDotDamageFX.gameObject, poolNodes);
            }
            else if (TraitType == eTraitType.ExploDeath)
            {
                // ExploDeath fires once, so one node is enough; getTraitFX copies that last node
                // before popping it.
                allocateTraitFX(app.FXElements.ZombieExploDeathFX.gameObject, 1);
            }
            #endregion
        }
        #endregion

        // Must come after the scene is stored, since the state set depends on currentScene.
        createZombieStates();
    }

    /// <summary>
    /// Shows the zombie as a lobby icon that ignores touch input.
    /// </summary>
    public override void SetIconMode(bool addSortOrder)
    {
        base.SetIconMode(addSortOrder);
        currentScene = eScene.Lobby;
        LobbyTouchEnable = false;
    }

    /// <summary>
    /// Multiplies attackPower and moveSpeed in place, so calling it twice compounds the bonuses. It
    /// uses AttackCountIcon, which only the Battle branch creates.
    /// </summary>
    public void SetZombieFirmUpStatus(Dictionary<eBattleStatus, float> firmUpDic)
    {
        float firmingAttackPowerRatio = firmUpDic[eBattleStatus.AtkPower] + traitAtkPower;
        int firmingAttackCount = Mathf.RoundToInt(firmUpDic[eBattleStatus.AtkCount]) + traitAtkCount;
        float firmingMoveSpeedRatio = firmUpDic[eBattleStatus.MoveSpeed] + traitMoveSpeed;
        CriticalChance = firmUpDic[eBattleStatus.CriChance] + traitCriChance;
        CriticalRatio = firmUpDic[eBattleStatus.CriRatio] + traitCriRatio;

        // Example: attackPower 100 with a 0.1 battle bonus and a 0.2 trait bonus becomes 100 * 1.3
        // = 130.
        attackPower *= (1.0f + firmingAttackPowerRatio);
        attackCount += firmingAttackCount;
        AttackCountIcon.SetAttackCount(attackCount, this);
        if (TraitType == eTraitType.Death)
        {
            // Spreads the Death chance over the charges: factor 0.35 with 5 charges gives 0.07 per
            // hit; any count above 7 divides by 7.
            TraitFactor *= (1.0f / Mathf.Min(7, attackCount));
        }
        moveSpeed *= (1.0f + firmingMoveSpeedRatio);
    }

    /// <summary>
    /// Registers the states for the current scene; only the lobby starts a state here, while battle
    /// waits for OnStageChange(Ready).
    /// </summary>
    protected virtual void createZombieStates()
    {
        App app = App.Instance;
        if (currentScene == eScene.Lobby)
        {
            StateList.Add(ePawnState.Lobby_Stroll, new ZombieStateLobby_Stroll(this));
            StateList.Add(ePawnState.Lobby_Sacrif, new ZombieStateLobby_Sacrif(this));
            StateList.Add(ePawnState.Lobby_Picked, new ZombieStateLobby_Picked(this));
            StateList.Add(ePawnState.Lobby_Create, new ZombieStateLobby_Create(this));
            InitializeState(ePawnState.Lobby_Stroll);
        }
        else if (currentScene == eScene.Battle)
        {
            // Battle starts in Spawn, entered by OnStageChange(Ready).
            StateList.Add(ePawnState.Spawn, new ZombieStateSpawn(this));
            StateList.Add(ePawnState.Launch, new ZombieStateLaunch(this));
            StateList.Add(ePawnState.Roll, new ZombieStateRoll(this));
            StateList.Add(ePawnState.Wakeup, new ZombieStateWakeup(this));
            StateList.Add(ePawnState.Idle, new ZombieStateIdle(this));
            StateList.Add(ePawnState.Move, new ZombieStateMove(this));
            StateList.Add(ePawnState.Death, new ZombieStateDeath(this));
            StateList.Add(ePawnState.StageClose, new ZombieStateStageClose(this));
        }
    }

    /// <summary>
    /// Starts a lobby touch: enters Picked and records the pointer and zombie positions that
    /// OnMouseDrag measures from.
    /// </summary>
    private void OnMouseDown()
    {
        if (LobbyTouchEnable)
        {
            if (currentScene == eScene.Lobby)
            {
                SetCurrentState(ePawnState.Lobby_Picked);
                firstTouchPos = Input.mousePosition;
                firstTouchZombiePos = transform.position;
                isDrag = false;
                touchTime = 0;
                firstTouched = true;
            }
        }
    }

    /// <summary>
    /// Each drag frame ends one of three ways: moving with the pointer once dragging, toggling the
    /// lock by hard press or a 1 second hold, or starting a drag past the threshold.
    /// </summary>
    private void OnMouseDrag()
    {
        Vector3 move;

        // Ignores drags that did not begin with an accepted OnMouseDown.
        if (!firstTouched) return;

        if (LobbyTouchEnable)
        {
            if (currentScene == eScene.Lobby)
            {
                move = firstTouchPos - Input.mousePosition;
                move.z = 0;

                if(isDrag)
                {
                    // The pixel offset is scaled to world units and subtracted from the zombie's
                    // start position, so the zombie follows the pointer.
                    Vector2 targetPos = (firstTouchZombiePos - move * screenWorldRate);
                    transform.position = targetPos;
                }
                else
                {
                    dragedDist = move.magnitude;

                    // A hard press of at least 75% of maximum pressure, within 1.75 times the
                    // threshold of the start, toggles the lock at once and skips the rest of the
                    // frame.
                    if (Input.touchPressureSupported)
                    {
                        if (Input.GetTouch(0).pressure > 1f && dragedDist <= lockDragThreshold * 1.75f)
                        {
                            float maxPossiblePressure = Input.GetTouch(0).maximumPossiblePressure;
                            if(Input.GetTouch(0).pressure >= maxPossiblePressure * 0.75f)
                            {
                                if(App.Instance.ChangeZombieLock(this))
                                {
                                    displayLockInfo();
                                    // Entering drag mode after a toggle keeps the same touch from
                                    // toggling again.
                                    isDrag = true;
                                }
                                return;
                            }
                        }
                    }

                    // Example: with a 60 pixel threshold, moving 70 pixels starts a drag.
                    if (dragedDist > lockDragThreshold)
                    {
                        // Restarting the pointer origin while keeping the zombie's start position
                        // stops the zombie from jumping by the threshold distance.
                        firstTouchPos = Input.mousePosition;
                        isDrag = true;
                    }
                    else
                    {
                        // A still touch builds up time; once it reaches 1 second, every frame
                        // tries the lock toggle until ChangeZombieLock returns true.
                        if (touchTime < 1.0f)
                        {
                            touchTime += Time.deltaTime;
                        }
                        else if (touchTime >= 1.0f)
                        {
                            if(App.Instance.ChangeZombieLock(this))
                            {
                                displayLockInfo();
                                isDrag = true;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// On release the zombie is passed to CompositeZombieInRange and touch state is cleared; isDrag
    /// and touchTime are reset by the next OnMouseDown.
    /// </summary>
    private void OnMouseUp()
    {
        if (!firstTouched) return;

        if (LobbyTouchEnable)
        {
            if (currentScene == eScene.Lobby)
            {
                App.Instance.CompositeZombieInRange(this);
                firstTouched = false;
                dragedDist = 0;
            }
        }
    }

    /// <summary>
    /// Uses LockObj, LockFX and UnLockFX, which only the Lobby branch of SetZombieStatus creates.
    /// </summary>
    private void displayLockInfo()
    {
        if(LobbyData.IsLock)
        {
            LockObj.SetActive(true);
            LockFX.Play();
        }
        else
        {
            LockObj.SetActive(false);
            UnLockFX.Play();
        }
    }

    #region ├ Battle Methods

    #region ▶ Traits
    /// <summary>
    /// The copied node gets the same parent as the original, so the pool stays under its pool
    /// object.
    /// </summary>
    ZombieTraitAffect getTraitFX()
    {
        // The last FX in the pool is copied before it goes out, so hits that come faster than the
        // FX finish never find the pool empty.
        if (TraitFXPool.Count == 1)
            TraitFXPool.Push(Instantiate(TraitFXPool.Peek(), TraitFXPool.Peek().transform.parent));
        return TraitFXPool.Pop();
    }

    /// <summary>
    /// Rolls the splash chance; the FX plays the splash coroutine at the hit point and returns
    /// itself to the pool when it finishes.
    /// </summary>
    void traitAffectSplash(Vector2 hitPos)
    {
        if (Random.value <= TraitFactor)
        {
            ZombieTraitAffect affect = getTraitFX();
            affect.transform.position = hitPos;
            affect.Play(traitAffectHitSplashEvent(hitPos), () => { TraitFXPool.Push(affect); });
            App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_Trait_Splash", 0, false);
        }
    }

    /// <summary>
    /// Expanding ring: the radius grows by 0.5 every 0.02 s while below 2.25, giving radii 0.5,
    /// 1.0, 1.5, 2.0 and 2.5. Damage is 1.5 times attackPower with the current buff, fixed at the
    /// start.
    /// </summary>
    IEnumerator traitAffectHitSplashEvent(Vector2 hitPos)
    {
        Vector2 currPos = hitPos;
        float guideRange = 0;
        float dmg = attackPower * 1.5f * CommonResources.GetTotalAttackBuff();
        List<Monster> attackedList = new List<Monster>();
        // Pre-listing the monster that was hit keeps the splash from hitting it a second time.
        attackedList.Add(lastCrashedMonster);
        while (guideRange < 2.25f)
        {
            guideRange += 0.5f;
            yield return new WaitForSeconds(0.02f);
            List<Monster> inRange = CommonResources.GetInRangeMonster(currPos, guideRange);
            foreach (var m in inRange)
            {
                if (attackedList.Contains(m)) continue;
                m.SetDamage(dmg, false, m.transform.position);
                attackedList.Add(m);
                // Spreads damage to one monster per frame.
                yield return null;
            };
        }
    }

    void traitAffectCrossSplash(Vector2 hitPos)
    {
        if (Random.value <= TraitFactor)
        {
            ZombieTraitAffect affect = getTraitFX();
            affect.transform.position = hitPos;
            affect.Play(traitAffectHitCrossSplashEvent(hitPos), () => { TraitFXPool.Push(affect); });
            App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_Trait_CrossSplash", 0, false);
        }
    }

    /// <summary>
    /// Two 1.2 unit wide strips through the hit point, one spanning the fence horizontally and one
    /// vertically, hit for 4 times attackPower after 0.1 s.
    /// </summary>
    IEnumerator traitAffectHitCrossSplashEvent(Vector2 hitPos)
    {
        float dmg = attackPower * 4.0f * CommonResources.GetTotalAttackBuff();
        Vector4 fence = CommonResources.PlayFence;
        Vector3[] hitBox = new Vector3[]
        {
            new Vector3(fence.x, hitPos.y - 0.60f, 0), new Vector3(fence.y, hitPos.y + 0.60f, 0),
            new Vector3(hitPos.x - 0.60f, fence.z, 0), new Vector3(hitPos.x + 0.60f, fence.w, 0)
        };
        List<Monster> attackedList = new List<Monster>();
        attackedList.Add(lastCrashedMonster);
        yield return new WaitForSeconds(0.1f);
        List<Monster> inCrossBox = CommonResources.GetInBoxMonster(hitBox[0], hitBox[1]);
        inCrossBox.AddRange(CommonResources.GetInBoxMonster(hitBox[2], hitBox[3]));
        // A monster inside both strips appears twice in the list, but attackedList skips the
        // repeat.
        foreach (var m in inCrossBox)
        {
            if (attackedList.Contains(m)) continue;
            m.SetDamage(dmg, false, m.transform.position);
            attackedList.Add(m);
            yield return null;
        };
    }

    /// <summary>
    /// Chance to kill the struck monster outright, scaled by its MonsterID. Example: factor 0.07
    /// and ID 1042 give 0.07 * 6 = 0.42 (remainder 2), then 0.42 * 0.55 = 0.231 (above 1040).
    /// </summary>
    void traitAffectDeath(Vector2 hitPos)
    {
        float adjustedFactor = TraitFactor;
        // IDs above 2000 get a zero chance.
        if (lastCrashedMonster.MonsterID > 2000)
        {
            adjustedFactor = 0f;
        }
        else
        {
            int monID = lastCrashedMonster.MonsterID;
            int mod = monID % 5;
            if (mod == 1) adjustedFactor *= 9f;
            else if (mod == 2) adjustedFactor *= 6f;
            else if (mod == 3) adjustedFactor *= 3f;
            else if (mod == 4) adjustedFactor *= 1f;
            else if (mod == 0) adjustedFactor *= 0.75f;

            // IDs above 1030 are reduced further in bands of five: 0.85, 0.7, 0.55 and finally
            // 0.25 above 1045.
            if (monID > 1030)
            {
                if (monID > 1045)
                {
                    adjustedFactor *= 0.25f;
                }
                else if (monID > 1040)
                {
                    adjustedFactor *= 0.55f;
                }
                else if (monID > 1035)
                {
                    adjustedFactor *= 0.7f;
                }
                else if (monID > 1030)
                {
                    adjustedFactor *= 0.85f;
                }
            }
        }

        // The FX plays without a coroutine; only the InstantDeath call does the kill.
        if (Random.value <= adjustedFactor)
        {
            ZombieTraitAffect affect = getTraitFX();
            affect.transform.position = hitPos;
            affect.Play(null, () => { TraitFXPool.Push(affect); });
            lastCrashedMonster.InstantDeath(true);
            App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_Trait_InstantDeath", 0, false);
        }
    }

    void traitAffectDotDamage(Vector2 hitPos)
    {
        if (Random.value <= TraitFactor)
        {
            ZombieTraitAffect affect = getTraitFX();
            // The FX is parented to the target so it follows the monster. The finish callback
            // keeps the infected monster, since lastCrashedMonster may have changed by then.
            Monster infected = lastCrashedMonster;
            affect.transform.SetParent(lastCrashedMonster.transform);
            affect.transform.localPosition = Vector3.zero;
            affect.Play(traitAffectDotDamageEvent(hitPos), () =>
            {
                CommonResources.DelActiveDotDamage(infected);
                TraitFXPool.Push(affect);
            });
            App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_Trait_DotDamage", 0, false);
        }
    }

    IEnumerator traitAffectDotDamageEvent(Vector2 hitPos)
    {
        // Target captured once, so later collisions changing lastCrashedMonster do not redirect
        // the damage.
        Monster targetMonster = lastCrashedMonster;
        CommonResources.AddActiveDotDamage(targetMonster);
        float dmg = attackPower * 0.8f * CommonResources.GetTotalAttackBuff();
        float elapsedTime = 0;
        float ticElapsed = 0;
        // Deals 0.8 times attackPower every 0.5 s for up to 5.6 s, at most 11 ticks; ticElapsed
        // drops its remainder on each tick and the loop ends early once the target is in Death.
        while (elapsedTime < 5.6f)
        {
            yield return null;
            elapsedTime += Time.deltaTime;
            ticElapsed += Time.deltaTime;
            if (ticElapsed >= 0.5f)
            {
                ticElapsed = 0;
                targetMonster.InfectionDotDamage(dmg);
            }
            if (targetMonster.CurrentState == ePawnState.Death)
            {
                break;
            }
        }
        CommonResources.DelActiveDotDamage(targetMonster);
    }

    /// <summary>
    /// Plays the explosion at the zombie's position; its finish callback does nothing, so this node
    /// is not pushed back.
    /// </summary>
    void traitAffectExploDeath()
    {
        ZombieTraitAffect affect = getTraitFX();
        affect.transform.position = transform.position;
        affect.Play(traitAffectDeathSplashEvent(), () => { });
        App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_Trait_ExploDeath", 0, false);
    }

    /// <summary>
    /// Position is captured at the start; the ring grows by 0.5 every 0.02 s up to 3.0, six steps,
    /// hitting every new monster in range in the same frame.
    /// </summary>
    private IEnumerator traitAffectDeathSplashEvent()
    {
        Vector3 currPos = transform.position;
        float guideRange = 0.0f;
        // Example: attackPower 100 with factor 150 (scaled to 1.5) deals 150 before the buff.
        float dmg = attackPower * TraitFactor;
        dmg *= CommonResources.GetTotalAttackBuff();
        List<Monster> attackedList = new List<Monster>();
        while (guideRange < 3.0f)
        {
            guideRange += 0.5f;
            yield return new WaitForSeconds(0.02f);
            List<Monster> inRange = CommonResources.GetInRangeMonster(currPos, guideRange);
            foreach (var m in inRange)
            {
                if (attackedList.Contains(m)) continue;
                m.SetDamage(dmg, false, m.transform.position, null, true);
                attackedList.Add(m);
            };
        }
        // Listeners are told 0.1 s after the last ring.
        yield return new WaitForSeconds(0.1f);
        onFinishDeadTypeTraitMIC.Say();
    }
    #endregion

    /// <summary>
    /// Ready prepares the zombie for launch; Finish turns off collisions and forgets all contacts.
    /// </summary>
    public void OnStageChange(eStageState _stageStage)
    {
        if (_stageStage == eStageState.Ready)
        {
            zombieParent = transform.parent;
            InitializeState(ePawnState.Spawn);

            // Example: ID 103 gives base 3 and sound Battle_ZombieAttack_3; ID 112 gives base 12
            // and set ((11 / 5) + 1) * 5 = 15.
            int baseID = ZombieID - 100;
            if(ZombieID <= 105)
            {
                attackSoundName = string.Format("Attack/Battle_ZombieAttack_{0}", baseID);
            }
            else
            {
                // Integer division groups bases in fives: 6 to 10 use set 10, 11 to 15 use set 15.
                int setNum = ((baseID - 1) / 5 + 1) * 5;
                attackSoundName = string.Format("Attack/Battle_ZombieAttack_Set_{0}", setNum);
            }
        }
        else if (_stageStage == eStageState.Watch)
        {
        }
        else if (_stageStage == eStageState.Finish)
        {
            ZomCollider.enabled = false;
            contactTime.Clear();
        }
        else if(_stageStage == eStageState.Closing)
        {

        }
    }

    string attackSoundName;
    /// <summary>
    /// Ignored when out of charges or dead. The damage passed in is scaled by crit and buff here
    /// before it reaches the monster.
    /// </summary>
    public void AttackMonster(Monster mon, Vector2 hitPos, float dmg, bool allowCri)
    {
        if (remainAttCount <= 0) return;
        if (CurrentState == ePawnState.Death) return;

        bool isCri = false;
        // Example: CriticalRatio 0.5 makes a critical hit deal 1.5 times the damage.
        if (allowCri && Random.value < CriticalChance)
        {
            isCri = true;
            dmg *= (1.0f + CriticalRatio);//크리티컬 계산
        }
        dmg *= CommonResources.GetTotalAttackBuff(); //버프 계산

        // A charge is spent only when zombieOffset - 6 < monOffset. Example: zombie 110 (offset
        // 10) against monster 1003 (offset 3) gives 4 < 3, so no charge; against 1005, 4 < 5
        // spends one.
        int zombieOffset = ZombieID - 100;
        int monOffset = mon.MonsterID - 1000;
        if (zombieOffset - 6 < monOffset)
        {
            remainAttCount--;
            AttackCountIcon.Attacked();
        }

        // With charges left, the attack animation plays only from Idle or Move; other states keep
        // running. With none left, the zombie dies before the damage is sent.
        if (remainAttCount > 0)
        {
            if (CurrentState == ePawnState.Idle || CurrentState == ePawnState.Move)
            {
                Animator.SetTrigger("Attack");
                SetCurrentState(ePawnState.Idle);
            }
        }
        else
        {
            SetCurrentState(ePawnState.Death);
        }
        App.Instance.Sound.Fx.Play(eSFXType.Battle, attackSoundName, 0, false);
        mon.SetDamage(dmg, isCri, hitPos, this, false);
    }

    /// <summary>
    /// Relies on OnStageChange(Ready) having stored zombieParent; refills charges, shows the zombie
    /// and enters Launch facing launchDir.
    /// </summary>
    public void Launch(Vector3 launchDir)
    {
        transform.parent = zombieParent;
        remainAttCount = AttackCount;
        gameObject.SetActive(true);
        SetFaceDir(launchDir);
        SetCurrentState(ePawnState.Launch);
    }

    /// <summary>
    /// Spends a charge unless noDamage is set; targetPos is assigned straight to the rigidbody as
    /// its starting velocity.
    /// </summary>
    public void pushZombie(Vector2 targetPos, bool noDamage = false)
    {
        if(isPushed)
        {
            return;
        }
        if (!noDamage) decreaseAttackCount();
        StopCoroutine(corPushZombie(targetPos));
        StartCoroutine(corPushZombie(targetPos));
    }

    /// <summary>
    /// One-shot hook: OnCollisionEnter2D runs it on the next Wall contact and then resets it to a
    /// no-op.
    /// </summary>
    public System.Action OnCollisionWall = () => { };
    /// <summary>
    /// Braking grows each frame: breakSum rises by 1.1 per frame and velocity shrinks by deltaTime
    /// * breakSum. At 60 fps the first frame removes about 1.8% and the tenth about 18%; the loop
    /// stops below 0.1.
    /// </summary>
    IEnumerator corPushZombie(Vector2 targetPos)
    {
        float breakSum = 0;
        float breakForce = 1.1f;
        isPushed = true;
        Rb.velocity = targetPos;
        while (Rb.velocity.magnitude >= 0.1f)
        {
            if (CurrentState == ePawnState.Death)
            {
                Rb.velocity = Vector2.zero;
                isPushed = false;
                yield break;
            }
            // If the push ends with no charges left, the zombie dies here; if it died during the
            // push, velocity is zeroed at once.
            breakSum += breakForce;
            Rb.velocity -= Rb.velocity * Time.deltaTime * breakSum;
            yield return null;
        }
        Rb.velocity = Vector2.zero;
        isPushed = false;
        if (CurrentState == ePawnState.Death)
        {
            yield break;
        }
        if (remainAttCount <= 0)
        {
            SetCurrentState(ePawnState.Death);
        }
    }

    /// <summary>
    /// Like pushZombie but with stronger default braking (5 per frame), a 0.5 stop speed, and a
    /// one-shot wall hook that cuts velocity to 10%.
    /// </summary>
    public void PushSlowZombie(Vector2 targetPos, float breakForce = 5f, bool noDamage = false)
    {
        if (isPushed)
        {
            return;
        }
        if (!noDamage) decreaseAttackCount();
        StopCoroutine(corPushSlowZombie(targetPos, breakForce));
        OnCollisionWall = () =>
        {
            Rb.velocity *= 0.1f;
        };
        StartCoroutine(corPushSlowZombie(targetPos, breakForce));
    }

    IEnumerator corPushSlowZombie(Vector2 targetPos, float _breakForce)
    {
        float breakSum = 0;
        float breakForce = _breakForce;
        isPushed = true;
        Rb.velocity = targetPos;
        while (Rb.velocity.magnitude >= 0.5f)
        {
            if (CurrentState == ePawnState.Death)
            {
                Rb.velocity = Vector2.zero;
                isPushed = false;
                yield break;
            }
            breakSum += breakForce;
            Rb.velocity -= Rb.velocity * Time.deltaTime * breakSum;
            yield return null;
        }
        Rb.velocity = Vector2.zero;
        isPushed = false;
        if (CurrentState == ePawnState.Death)
        {
            yield break;
        }
        if (remainAttCount <= 0)
        {
            SetCurrentState(ePawnState.Death);
        }
    }

    /// <summary>
    /// Same damping as pushZombie but spends no charge.
    /// </summary>
    public void pushZombieToScreenBottom(Vector2 targetPos)
    {
        if (isPushed)
        {
            return;
        }
        StartCoroutine(corPushZombieScreenBottom(targetPos));
    }

    IEnumerator corPushZombieScreenBottom(Vector2 targetPos)
    {
        float breakSum = 0;
        float breakForce = 1.1f;
        isPushed = true;
        Rb.velocity = targetPos;
        while (Rb.velocity.magnitude >= 0.1f)
        {
            if (CurrentState == ePawnState.Death)
            {
                isPushed = false;
                Rb.velocity = Vector2.zero;
                yield break;
            }
            breakSum += breakForce;
            Rb.velocity -= Rb.velocity * Time.deltaTime * breakSum;
            yield return null;
        }
        Rb.velocity = Vector2.zero;
        isPushed = false;
        if (CurrentState == ePawnState.Death)
        {
            yield break;
        }
        if (remainAttCount <= 0)
        {
            SetCurrentState(ePawnState.Death);
        }
    }

    /// <summary>
    /// Empties the charges and switches straight to Death.
    /// </summary>
    public void InstantDeath()
    {
        remainAttCount = 0;
        if (remainAttCount <= 0)
        {
            SetCurrentState(ePawnState.Death);
        }
    }

    /// <summary>
    /// Spends one charge and updates the icon; it uses AttackCountIcon, so it is battle-only.
    /// </summary>
    public void decreaseAttackCount()
    {
        remainAttCount--;
        AttackCountIcon.Attacked();
    }

    /// <summary>
    /// Distance check in the zombie's z plane against the collider radius stored as boundRange.
    /// </summary>
    public bool IsInBoundSize(Vector3 pos)
    {
        pos.z = transform.position.z;
        if ((transform.position - pos).magnitude <= boundRange)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Dead zombies ignore contacts. Monsters trigger an attack, walls fire the one-shot hook, and
    /// a bottom wall hit while moving up is dropped; everything else is forwarded to the current
    /// state.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (CurrentState == ePawnState.Death)
        {
            return;
        }
        if (coll.gameObject.CompareTag("Monster"))
        {
            Monster mon = coll.gameObject.GetComponent<Monster>();
            AttackByCollisionEnter(coll, mon);
        }
        else if (coll.gameObject.CompareTag("Wall"))
        {
            OnCollisionWall();
            OnCollisionWall = () => { };
        }
        else if (coll.gameObject.CompareTag("Wall_Bottom"))
        {
            //y 속도가 위쪽으로 향할 때
            if (Rb.velocity.y > 0)
            {
                return;
            }
        }
        // Also reached from OnCollisionStay2D when a monster contact has no timer entry.
        StateList[CurrentState].OnCollisionEnter(coll);
    }

    /// <summary>
    /// While a monster stays in contact, its timer grows; in Move, or once it exceeds
    /// StateDuration, the entry is removed, and the next stay frame treats the contact as a new
    /// hit.
    /// </summary>
    void OnCollisionStay2D(Collision2D coll)
    {
        if (CurrentState == ePawnState.Death)
        {
            return;
        }

        if (coll.gameObject.CompareTag("Monster"))
        {
            if (contactTime.ContainsKey(coll.gameObject.GetInstanceID()))
            {
                contactTime[coll.gameObject.GetInstanceID()] += Time.deltaTime;

                // So in Move a monster resting against the zombie is hit every other stay frame;
                // otherwise once per StateDuration.
                if (CurrentState == ePawnState.Move || contactTime[coll.gameObject.GetInstanceID()] > StateDuration)
                {
                    contactTime.Remove(coll.gameObject.GetInstanceID());
                }
            }
            else
            {
                OnCollisionEnter2D(coll);
            }
        }
    }

    /// <summary>
    /// Forgets the monster, so touching it again counts as a fresh hit.
    /// </summary>
    void OnCollisionExit2D(Collision2D coll)
    {
        if (CurrentState == ePawnState.Death)
        {
            return;
        }

        if (coll.gameObject.CompareTag("Monster"))
        {
            contactTime.Remove(coll.gameObject.GetInstanceID());
        }
    }

    /// <summary>
    /// Turns the charge icon 180 degrees about Y when facing left; x of 0 counts as left. Skipped
    /// outside battle or while the icon is hidden.
    /// </summary>
    public override void SetFaceDir(Vector3 _faceDir)
    {
        base.SetFaceDir(_faceDir);
        if(currentScene != eScene.Battle || AttackCountIcon.gameObject.activeSelf == false)
        {
            return;
        }
        if(_faceDir.x > 0)
        {
            AttackCountIcon.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            AttackCountIcon.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
    }

    /// <summary>
    /// Frozen zombies deal no contact damage. The trait effect runs before AttackMonster, so a
    /// Death trait can kill the monster before the normal damage is sent.
    /// </summary>
    void AttackByCollisionEnter(Collision2D coll, Monster mon)
    {
        if (isFreeze) return;

        // Must be set before TraitHitAffect, which reads it.
        lastCrashedMonster = mon;
        if (contactTime.ContainsKey(coll.gameObject.GetInstanceID()))
        {
            contactTime[coll.gameObject.GetInstanceID()] = 0;
        }
        else
        {
            contactTime.Add(coll.gameObject.GetInstanceID(), 0);
        }
        Vector2 hitPos = coll.contacts[0].point;
        // Each contact hit starts from the base attackPower; crits and buffs are added in
        // AttackMonster.
        TraitHitAffect(coll.contacts[0].point);
        AttackMonster(mon, hitPos, attackPower, true);
    }

    /// <summary>
    /// Stops the zombie for about 1 second: forces Idle, sets IdiotTime to 1.5 and zeroes move and
    /// animation speed, keeping the old values for the restore callback.
    /// </summary>
    public void freeze()
    {
        isFreeze = true;
        SetCurrentState(ePawnState.Idle);
        ZombieStateIdle idleState = StateList[ePawnState.Idle] as ZombieStateIdle;
        float backUpIdiotTime = idleState.IdiotTime;
        float backUpMoveSpeed = MoveSpeed;
        float backUpAnimatorSpeed = Animator.speed;
        idleState.IdiotTime = 1.5f;
        MoveSpeed = 0f;
        Animator.speed = 0f;

        // The callback runs when the coroutine completes, restoring the saved values and killing
        // the zombie if charges ran out meanwhile.
        canceler = Observable.FromCoroutine(corUpdateFreezeTime).Subscribe(_ =>
        {
            freezeElapsedTime = 0.0f;
            idleState.IdiotTime = backUpIdiotTime;
            MoveSpeed = backUpMoveSpeed;
            Animator.speed = backUpAnimatorSpeed;
            isFreeze = false;
            if (remainAttCount <= 0 && CurrentState != ePawnState.Death)
            {
                SetCurrentState(ePawnState.Death);
            }
        });
    }

    /// <summary>
    /// Counts 1 second of frames, or stops early and disposes the subscription when charges are
    /// gone or the zombie is dead.
    /// </summary>
    IEnumerator corUpdateFreezeTime()
    {
        while (freezeElapsedTime < 1.0f)
        {
            freezeElapsedTime += Time.deltaTime;
            if (remainAttCount <= 0 || CurrentState == ePawnState.Death)
            {
                if(canceler != null)
                    canceler.Dispose();
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Draws the bound radius in the editor and refreshes boundRange from the collider while doing
    /// so.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        CircleCollider2D collider = GetComponent<CircleCollider2D>();
        if (collider != null)
        {
            boundRange = GetComponent<CircleCollider2D>().radius;
            Gizmos.DrawWireSphere(transform.position, boundRange);
        }
    }
    #endregion
}
