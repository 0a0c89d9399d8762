/// <summary>
/// Save file kinds, with values 0 to 8 in declaration order.
/// </summary>
public enum eFile
{
    Lobby,
    GroupInfo,
    Research,
    Time,
    Property,
    Send,
    Score,
    Option,
    Version
}
