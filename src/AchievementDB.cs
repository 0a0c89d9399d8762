// Achievement table row
public class AchievementDB
{
    public int DiscriptStringID;
    public long Count;
    public int GemReward;
}
