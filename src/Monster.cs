using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy pawn: HP and shield from MonsterStatus, spawn/idle/move/death states, kill rewards.
/// </summary>
public class Monster : Pawn
{
    [SerializeField] protected eMonsterSpawnType spawnType = eMonsterSpawnType.Normal;
    [SerializeField] protected float speed = 0.6f;

    float maxHP;
    float currentHP;
    float shield;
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
        shield = status.MaxShield;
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

    /// <summary>
    /// The shield takes damage first; isTrait marks trait damage (its own pop-up colour).
    /// </summary>
    public void SetDamage(float damage, bool isCritical, Vector3 hitPos, Zombie attacker = null, bool isTrait = false)
    {
        if (CurrentState == ePawnState.Death) return;

        App app = App.Instance;
        float toHP = Mathf.Max(0f, damage - shield);
        shield = Mathf.Max(0f, shield - damage);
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
        if (CommonResources.IsBossID(MonsterID)) CommonResources.BossKilled();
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
