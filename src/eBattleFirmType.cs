/// <summary>
/// Each stat comes in Gold and Gem variants, except ReduceAutoAttack, which is Gem only.
/// </summary>
public enum eBattleFirmType
{
    AttackPowerGold,
    AttackPowerGem,
    CriticalChanceGold,
    CriticalChanceGem,
    CriticalRatioGold,
    CriticalRatioGem,
    AddGoldGold,
    AddGoldGem,
    ReduceAutoAttackGem
}
