// ProductFactor table row
public class ProductTableDB
{
    public int MaxStackCount;
    public int MSCGemCost;
    /// <summary>
    /// The one float column; the other three are ints.
    /// </summary>
    public float ReduceProductTime;
    public int RPTGemCost;
}
