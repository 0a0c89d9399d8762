/// <summary>
/// The hundreds digit picks the kind and the last digit picks the tier A to C.
/// </summary>
public enum eAchieveItem
{
    Composite_A = 101,
    Composite_B = 102,
    Composite_C = 103,
    Kill_A = 201,
    Kill_B = 202,
    Kill_C = 203,
    Launch_A = 301,
    Launch_B = 302,
    Launch_C = 303,
    PlayTime_A = 401,
    PlayTime_B = 402,
    PlayTime_C = 403
}
