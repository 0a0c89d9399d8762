// BattleFactor table row (percentages)
public class BattleFactorDB
{
    public float AddAttackPowerRatio;
    public float CriticalChance;
    public float CriticalRatio;
    public float AddMoney;
    /// <summary>
    /// Unlike the ratio fields above, held as a long, the type the gold amounts use.
    /// </summary>
    public long Cost;
}
