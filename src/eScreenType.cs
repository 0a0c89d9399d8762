/// <summary>
/// Screen kinds Wide3_4, Normal16_9 and Wide18_9, with values 0 to 2.
/// </summary>
public enum eScreenType
{
    Wide3_4,
    Normal16_9,
    Wide18_9
}
