public enum eTraitType
{
    NoTrait = 0,
    None = NoTrait,    // the code spells "no trait" three ways
    NONE = NoTrait,
    AddAttCount,
    Faster,
    Splash,
    CrossSplash,
    Death,
    AddAttPower,
    DotDamage,
    ExploDeath,
    AddCriChance,
    AddCriPower
}
