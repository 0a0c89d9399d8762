using System;

// A long kept XOR-ed with a per-object key, so the plain value is not in memory (Gold, Gem).
public class SimpleLongEncrypt
{
    private readonly long key = DateTime.Now.Ticks;
    private long encrypted;

    public SimpleLongEncrypt()
    {
        Value = 0;
    }

    public long Value
    {
        get { return encrypted ^ key; }
        set { encrypted = value ^ key; }
    }
}
