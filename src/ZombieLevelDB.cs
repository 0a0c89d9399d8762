// one zombie level (ZombieStatusDB.LevelProperty)
public class ZombieLevelDB
{
    public float AttackPower;
    public int AttackCount;
}
