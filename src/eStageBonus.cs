/// <summary>
/// Stage bonus kinds, with values 0 to 7 in declaration order.
/// </summary>
public enum eStageBonus
{
    GodofGold,
    MoveSpeedUp,
    AttackUp,
    Gold,
    Candy,
    MonsterAllDead,
    MonsterAllDamage,
    MonsterStop
}
