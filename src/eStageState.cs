/// <summary>
/// Stage phases from Init to Closing, with values 0 to 4.
/// </summary>
public enum eStageState
{
    Init,
    Ready,
    Watch,
    Finish,
    Closing
}
