// Trait upgrade cost of one level
public class TraitGemCostDB
{
    public int GemCost;
}
