// BattleFactorGem table row (percentages)
public class BattleFactorGemDB
{
    public float AddAttackPowerRatio;
    public float CriticalChance;
    public float CriticalRatio;
    public float AddMoney;
    /// <summary>
    /// The one integer column; the four above are floats.
    /// </summary>
    public int GemCost;
}
