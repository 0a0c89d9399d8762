/// <summary>
/// Invention kinds with fixed ids from 500010 to 500150 in steps of ten; any other number cast to
/// this type matches no named member.
/// </summary>
public enum eInvention
{
    Faster = 500010,
    AddAttCount = 500020,
    AddAttPower = 500030,
    DiscountComposite = 500040,
    DeathCandy = 500050,
    AddUpgradeComp = 500060,
    AddGold = 500070,
    BonusBoxPercent = 500080,
    AddAccountLvReward = 500090,
    AddAccountLvExp = 500100,
    ReduceMonsterHP = 500110,
    ReduceShowdownCool = 500120,
    LaunchDerive = 500130,
    AddCriticalRatio = 500140,
    AddDispatchReward = 500150
}
