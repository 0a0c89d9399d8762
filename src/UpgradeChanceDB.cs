// UpgradeChance table row
public class UpgradeChanceDB
{
    public float UpgradeChance;
    public int GemCost;
}
