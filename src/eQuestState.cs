/// <summary>
/// Quest state; None is the default value 0 and Clear is 1.
/// </summary>
public enum eQuestState
{
    None,
    Clear
}
