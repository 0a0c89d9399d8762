using System.Collections.Generic;

// Stage/Showdown table row
public class StageInfoLevelDB
{
    public float StageSpeed;
    public List<int> MonsterList;
}
