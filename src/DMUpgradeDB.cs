// DMUpgrade (deadly machine) table row
public class DMUpgradeDB
{
    public int NewbieID;
    public int GemCost;
}
