/// <summary>
/// Lobby stat kinds, with values 0 to 6 in declaration order.
/// </summary>
public enum eLobbyStatus
{
    DiscountComposite,
    CompUpgradeChance,
    AddAccountLvReward,
    AddAccountLvExp,
    NewbieProductTime,
    ReduceShowdownCool,
    AddDispatchReward
}
