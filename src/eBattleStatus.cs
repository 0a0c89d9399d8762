/// <summary>
/// Battle stat kinds, with values 0 to 11 in declaration order.
/// </summary>
public enum eBattleStatus
{
    AtkPower,
    AtkCount,
    MoveSpeed,
    CriChance,
    CriRatio,
    GoldReward,
    AutoAttackTime,
    StageSpeed,
    BonusBoxPercent,
    ReduceMonHP,
    DeriveChance,
    DeathCandy
}
