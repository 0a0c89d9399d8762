// Dispatch table row
public class DispatchDB
{
    public int MaxAllowZombieID;
    public int Minutes;
    public int AllowCount;
}
