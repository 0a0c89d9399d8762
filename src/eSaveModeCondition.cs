/// <summary>
/// Numbering starts at 1, so the default value 0 names no member.
/// </summary>
public enum eSaveModeCondition
{
    Normal = 1,
    Smooth = 2,
    PefectSmooth = 3
}
