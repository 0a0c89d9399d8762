using UnityEngine;

/// <summary>
/// Roaming bonus boss of the normal stages: walks in from a side and strolls about the field,
/// drifting with the map. It is not one of the stage's monsters: the stage clears without it, and
/// zombies that hit it earn a big reward when it dies.
/// </summary>
public class BossJosajang : Monster
{
    public bool IsWalk { get; set; }
    public bool IsStroll { get; set; }
    public Vector2 WannaGo { get; set; }
    public float StageMoveSpeed { get; set; }

    public static BossJosajang Spawn(Vector2 spawnPos, Transform parent)
    {
        GameObject obj = Instantiate(App.Instance.FXElements.BossJo.gameObject, parent);
        obj.transform.position = spawnPos;
        return obj.GetComponent<BossJosajang>();
    }

    /// <summary>
    /// Toughness and reward grow with the level: five times a stage monster's HP, ten times its
    /// reward, per level.
    /// </summary>
    public void Init(int level)
    {
        Monster sample = CommonResources.GetRandomMonster();
        SetMonsterStatus(new MonsterStatus() { ID = 0, MaxHP = sample.MaxHP * 5f * level, Reward = sample.KillReward * 10 * level });
    }

    public bool IsInBound(Vector3 pos)
    {
        return GetComponent<Collider2D>().OverlapPoint(pos);
    }

    protected override void Update()
    {
        if (CurrentState == ePawnState.Death)
        {
            base.Update();
            return;
        }

        // Drifts down with the map, like the walking monsters.
        Vector2 drift = Vector2.down * StageMoveSpeed * 0.125f * Time.deltaTime;
        Vector2 pos = (Vector2)transform.position + drift;
        WannaGo += drift;
        if (IsWalk)
        {
            pos = Vector2.MoveTowards(pos, WannaGo, MoveSpeed * Time.deltaTime);
            SetFaceDir(WannaGo - pos);
            if ((WannaGo - pos).magnitude < 0.05f)
            {
                IsWalk = IsStroll;
                Vector4 fence = CommonResources.PlayFence;
                WannaGo = new Vector2(Random.Range(fence.x + 0.5f, fence.y - 0.5f), Random.Range(CommonResources.PlayCenter.y, fence.w - 0.5f));
            }
        }
        transform.position = pos;
        Animator.SetBool("IsMove", IsWalk);
    }

    /// <summary>
    /// Gold only: it is no table monster, so no kill count.
    /// </summary>
    protected override void payReward()
    {
        long gold;
        CommonResources.AddPopupGold(KillReward, out gold);
        App.Instance.BattleGoldCoin.PopBattleObj(transform.position).Gold = gold;
        App.Instance.BattleDeathFX.PopBattleObj(transform.position);
    }
}
