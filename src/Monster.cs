using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy pawn: HP and shield from MonsterStatus, spawn/idle/move/death states, kill rewards.
/// </summary>
public class Monster : Pawn
{
    [SerializeField] protected eMonsterSpawnType spawnType = eMonsterSpawnType.Normal;
    [SerializeField] protected float speed = 0.6f;
    /// <summary>
    /// What a boss summons (a phantom ship's ghosts too), and how often it uses its skill.
    /// </summary>
    [SerializeField] protected int summonID = 1001;
    [SerializeField] protected float skillInterval = 8f;

    /// <summary>
    /// Seconds a boss skill plays; taps launch nothing meanwhile.
    /// </summary>
    protected const float SkillPlayTime = 1f;

    float maxHP;
    float currentHP;
    float shield;
    float maxShield;
    GameObject shieldFX;
    bool isFreeze;

    public int MonsterID { get; set; }
    public float MaxHP { get { return maxHP; } }
    public float CurrentHP { get { return currentHP; } }
    public long KillReward { get; private set; }
    public Vector3 DEBUG_targetPosByDrawLine { get; set; }

    /// <summary>
    /// Bosses enter their own way whatever the prefab says.
    /// </summary>
    protected virtual eMonsterSpawnType SpawnType { get { return spawnType; } }

    public void SetMonsterStatus(MonsterStatus status)
    {
        Initialize();
        currentScene = eScene.Battle;
        MonsterID = status.ID;
        maxHP = currentHP = status.MaxHP;
        shield = maxShield = status.MaxShield;
        KillReward = status.Reward;
        moveSpeed = speed;

        // Ghosts wander under the boss, bosses and centre spawns stay put, the rest walk about.
        MonsterMovePattern move;
        if (SpawnType == eMonsterSpawnType.GhostInBossStage) move = new MonsterMovePatternGhostInBossStage();
        else if (SpawnType == eMonsterSpawnType.CenterSpawn_NoMove || CommonResources.IsBossID(MonsterID)) move = new MonsterMovePatternNoMove();
        else move = new MonsterMovePatternNormal();
        move.CacheValues(this);

        StateList.Add(ePawnState.Spawn, new MonsterStateSpawn(this, SpawnType));
        StateList.Add(ePawnState.Idle, new StateIdle(this));
        StateList.Add(ePawnState.Move, new StateMove(this, move));
        StateList.Add(ePawnState.Death, new StateDeath(this));
    }

    /// <summary>
    /// The monster-HP research (ReduceMonHP is a multiplier).
    /// </summary>
    public void SetMonsterFirmUpStatue(Dictionary<eBattleStatus, float> firmUpDic)
    {
        maxHP *= firmUpDic[eBattleStatus.ReduceMonHP];
        currentHP = maxHP;
        shield *= firmUpDic[eBattleStatus.ReduceMonHP];
        maxShield = shield;
    }

    public void OnStageChange(eStageState state)
    {
        if (state == eStageState.Ready) InitializeState(ePawnState.Spawn);
    }

    /// <summary>
    /// Ends a boss's entrance hold once the alert has been shown.
    /// </summary>
    public void bossStageAlertFinish()
    {
        StateDuration = 0f;
    }

    void Start()
    {
        // A boss in battle uses its skill, if it has one, on its own timer while it lives.
        if (currentScene == eScene.Battle && CommonResources.IsBossID(MonsterID)) StartCoroutine(skillLoop());
    }

    /// <summary>
    /// Every skillInterval seconds, as soon as zombies are out on the field and the boss is not frozen.
    /// </summary>
    IEnumerator skillLoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(skillInterval);
            List<Zombie> zombies;
            while ((zombies = CommonResources.GetFieldZombies()).Count == 0 || isFreeze) yield return null;
            if (CurrentState == ePawnState.Death) yield break;
            IEnumerator skill = useSkill(zombies);
            if (skill == null) yield break;
            CommonResources.isBossActing = true;
            yield return skill;
            CommonResources.isBossActing = false;
        }
    }

    /// <summary>
    /// The boss's skill on the zombies out on the field; null for a monster without one. Bosses with
    /// a class of their own override it.
    /// </summary>
    protected virtual IEnumerator useSkill(List<Zombie> zombies)
    {
        switch (SpawnType)
        {
            case eMonsterSpawnType.BossMotherShip: return summonMonsters();
            case eMonsterSpawnType.BossHeadhunter: return killZombie(zombies[Random.Range(0, zombies.Count)]);
            case eMonsterSpawnType.BossRedHood: return moveAndPush(zombies[Random.Range(0, zombies.Count)], zombies);
            case eMonsterSpawnType.BossSeimei: return warp();
            case eMonsterSpawnType.BossPrince: return raiseShield();
        }
        return null;
    }

    // Mother ship: three monsters come out.
    IEnumerator summonMonsters()
    {
        for (int i = 0; i < 3; i++) playFX(App.Instance.FXElements.BossSummonsMonsterFX, summon(summonID, eMonsterSpawnType.Normal).transform.position);
        yield return new WaitForSeconds(SkillPlayTime);
    }

    // Headhunter: one zombie dies outright.
    IEnumerator killZombie(Zombie zombie)
    {
        playFX(App.Instance.FXElements.BossInstantDeathFX, zombie.transform.position);
        zombie.InstantDeath();
        yield return new WaitForSeconds(SkillPlayTime);
    }

    // Red Hood: moves over a zombie and pushes the zombies near her away; they slow as they slide.
    IEnumerator moveAndPush(Zombie target, List<Zombie> zombies)
    {
        FXElements fx = App.Instance.FXElements;
        playFX(fx.BossRedHoddMoveFX, transform.position);
        transform.position = new Vector3(target.transform.position.x, Mathf.Min(target.transform.position.y + 1.5f, CommonResources.PlayFence.w - BoundRange), 0f);
        playFX(fx.BossRedHoddMoveFX, transform.position);
        foreach (Zombie z in zombies)
        {
            Vector2 away = z.transform.position - transform.position;
            if (away.magnitude > 3f) continue;
            playFX(fx.BossRedHoodPushToZombieFX, z.transform.position);
            z.PushSlowZombie(away.normalized * 10f);
        }
        yield return new WaitForSeconds(SkillPlayTime);
    }

    // Seimei: warps to another point of the field's upper half.
    IEnumerator warp()
    {
        Vector4 fence = CommonResources.PlayFence;
        playFX(App.Instance.FXElements.BossWarpFX, transform.position);
        transform.position = new Vector3(Random.Range(fence.x + BoundRange, fence.y - BoundRange), Random.Range(CommonResources.PlayCenter.y, fence.w - BoundRange), 0f);
        playFX(App.Instance.FXElements.BossWarpFX, transform.position);
        yield return new WaitForSeconds(SkillPlayTime);
    }

    // Prince: his shield comes back whole, and shows until it is broken.
    IEnumerator raiseShield()
    {
        shield = maxShield;
        if (shieldFX == null) shieldFX = Instantiate(App.Instance.FXElements.BossShieldFX, transform);
        yield return new WaitForSeconds(SkillPlayTime);
    }

    /// <summary>
    /// Plays a boss effect at a point; it removes itself when done.
    /// </summary>
    protected void playFX(FXDestroySelf fx, Vector3 pos)
    {
        FXDestroySelf obj = Instantiate(fx, transform.parent);
        obj.transform.position = pos;
        obj.Play();
    }

    /// <summary>
    /// The shield takes damage first; isTrait marks trait damage (its own pop-up colour).
    /// </summary>
    public void SetDamage(float damage, bool isCritical, Vector3 hitPos, Zombie attacker = null, bool isTrait = false)
    {
        if (CurrentState == ePawnState.Death) return;

        App app = App.Instance;
        float toHP = Mathf.Max(0f, damage - shield);
        shield = Mathf.Max(0f, shield - damage);
        if (shield <= 0f && shieldFX != null) Destroy(shieldFX);
        currentHP -= toHP;

        if (isCritical) app.ShowCriDmgPopMsg(damage, hitPos);
        else if (isTrait) app.ShowTraitDmgPopMsg(damage, hitPos);
        else app.ShowDmgPopMsg(damage, hitPos);
        app.BattleDmgFX.PopBattleObj(hitPos);

        onHPChanged();
        if (currentHP <= 0f) die();
    }

    public void InfectionDotDamage(float damage)
    {
        SetDamage(damage, false, transform.position, null, true);
    }

    public void InstantDeath(bool byTrait = false)
    {
        if (CurrentState == ePawnState.Death) return;
        currentHP = 0f;
        onHPChanged();
        die();
    }

    /// <summary>
    /// Stops the monster where it stands for the rest of the stage (bonus box "Freeze!").
    /// </summary>
    public void SetFreeze()
    {
        isFreeze = true;
        Animator.speed = 0f;
    }

    protected override void Update()
    {
        if (!isFreeze) base.Update();
    }

    protected virtual void onHPChanged() { }

    void die()
    {
        isFreeze = false;
        Animator.speed = 1f;
        // A skill cut short by death holds the taps no longer.
        if (CommonResources.IsBossID(MonsterID)) CommonResources.isBossActing = false;
        SetCurrentState(ePawnState.Death);
    }

    /// <summary>
    /// Kill reward: gold coins, a candy by the death-candy research, kill counts, boss kill.
    /// </summary>
    protected virtual void payReward()
    {
        App app = App.Instance;
        Vector2 pos = transform.position;
        long gold;
        CommonResources.AddPopupGold(KillReward, out gold);
        app.BattleGoldCoin.PopBattleObj(pos).Gold = gold;
        app.BattleDeathFX.PopBattleObj(pos);

        if (Random.value < app.GameData.BattleStatusDic[eBattleStatus.DeathCandy])
        {
            int gem = Mathf.Max(1, app.GameData.MonsterDic[MonsterID].GemReward);
            CommonResources.PopupGemReward.Value += gem;
            app.BattleCandy.PopBattleObj(pos).Gem = gem;
        }

        app.UserProperty.MonsterKillCountDic[MonsterID]++;
        app.AddAchieveValueKillCount();
        if (CommonResources.IsBossID(MonsterID))
        {
            playFX(app.FXElements.BossClearFX, pos);
            CommonResources.BossKilled();
        }
    }

    /// <summary>
    /// A monster of the stage table made by a boss during the stage; its spawn state places it.
    /// </summary>
    protected Monster summon(int id, eMonsterSpawnType type)
    {
        App app = App.Instance;
        MonsterStatus status = app.GameData.GetMonsterStatus(id);
        Monster mon = Instantiate(status.Prefab, transform.parent).GetComponent<Monster>();
        mon.spawnType = type;
        mon.SetMonsterStatus(status);
        mon.SetMonsterFirmUpStatue(app.GameData.BattleStatusDic);
        // A ghost flies out of its summoner; the other spawn patterns place the monster themselves.
        mon.transform.position = transform.position;
        CommonResources.AddMonster(mon);
        mon.InitializeState(ePawnState.Spawn);
        return mon;
    }

    class StateIdle : FSMState
    {
        float elapsedTime;

        public StateIdle(Monster _owner) { owner = _owner; }

        public override void Enter()
        {
            elapsedTime = 0f;
            owner.Animator.SetBool("IsMove", false);
            // A boss entrance sets a longer hold right after entering.
            owner.StateDuration = Random.Range(0.5f, 1.5f);
        }

        public override void Doing()
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime > owner.StateDuration) owner.SetCurrentState(ePawnState.Move);
        }

        public override void Exit() { }
    }

    class StateMove : FSMState
    {
        MonsterMovePattern pattern;

        public StateMove(Monster _owner, MonsterMovePattern _pattern)
        {
            owner = _owner;
            pattern = _pattern;
        }

        public override void Enter()
        {
            owner.Animator.SetBool("IsMove", true);
            pattern.EnterAction();
        }

        public override void Doing()
        {
            pattern.DoingAction();
        }

        public override void Exit()
        {
            pattern.ExitAction();
            owner.Animator.SetBool("IsMove", false);
        }
    }

    class StateDeath : FSMState
    {
        Monster mon;

        public StateDeath(Monster _owner)
        {
            owner = _owner;
            mon = _owner;
        }

        public override void Enter()
        {
            foreach (Collider2D c in mon.GetComponentsInChildren<Collider2D>()) c.enabled = false;
            mon.Animator.Play("Death");
            mon.payReward();

            // The stage closing waits for the death animation; the monster then hides.
            CommonResources.WaitEnqueue(mon);
            System.Action canceler = null;
            canceler = mon.OnFinishAnimeState.Subscribe(state =>
            {
                if (state != ePawnState.Death) return;
                canceler();
                mon.gameObject.SetActive(false);
                CommonResources.WaitDequeue(mon);
            });
            CommonResources.DeadMonster(mon);
        }

        public override void Doing() { }

        public override void Exit() { }
    }
}
