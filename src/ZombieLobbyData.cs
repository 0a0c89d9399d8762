// One owned zombie in the lobby (the Lobby save file).
public class ZombieLobbyData
{
    public int ID;
    public long Serial;
    public bool IsLock;
    public bool IsDispatched;

    public ZombieLobbyData(int id, long serial) : this(id, serial, false, false)
    {
    }

    public ZombieLobbyData(int id, long serial, bool isLock, bool isDispatched)
    {
        ID = id;
        Serial = serial;
        IsLock = isLock;
        IsDispatched = isDispatched;
    }
}
