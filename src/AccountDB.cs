// AccountLevel table row
public class AccountDB
{
    public double EXP;
    public long Gold;
    public int Gem;
}
