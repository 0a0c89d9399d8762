/// <summary>
/// Clock check result; Unknown is the default and means still undecided.
/// </summary>
public enum eErrorTime
{
    Unknown,
    Passed,
    Ignored
}
