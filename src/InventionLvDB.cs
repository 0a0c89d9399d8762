// one invention level
public class InventionLvDB
{
    public float Factor;
}
