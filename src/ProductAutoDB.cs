// ProductAutoFactor table row
public class ProductAutoDB
{
    public float AutoCompositeTime;
    public float AutoProductTime;
    public int GemCost;
}
