/// <summary>
/// Cooldown timer kinds, with values 0 to 5 in declaration order.
/// </summary>
public enum eCoolTime
{
    ADGoldBuff,
    ADAttBuff,
    ADSpeedBuff,
    ADCandy,
    Overload,
    ShowdownClose
}
