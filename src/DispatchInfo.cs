using System;

// The current dispatch (the Send save file).
public class DispatchInfo
{
    public bool IsDispatched;
    public DateTime ScheduledFinishTime;
    public DateTime LastFinishTime;
    public int Duration;
    public long GoldReward;
}
