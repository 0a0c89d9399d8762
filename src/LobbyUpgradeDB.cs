// LobbyUpgrade table row
public class LobbyUpgradeDB
{
    public int MaxCount;
    public int GemCost;
}
