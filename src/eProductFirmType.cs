/// <summary>
/// Production upgrade kinds, with values 0 to 6 in declaration order.
/// </summary>
public enum eProductFirmType
{
    MaxZombieInven,
    MaxNewbieStack,
    NewbieReduceProductTime,
    AutoCompositeTime,
    AutoProductTime,
    DeadlyMachineUpgrade,
    UpgradeChance
}
