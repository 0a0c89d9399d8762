// one zombie level (ZombieStatusDB.LevelProperty)
public class ZombieLevelDB
{
    public float AttackPower;
    public int AttackCount;
    public long LevelUpCost;    // gold from this level to the next
}
