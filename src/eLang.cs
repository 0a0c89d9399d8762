public enum eLang
{
    KR,
    EN,
    JP,
    ZhHant,
    DE,
    FR,
    ZhHans,
    ES,
    HI,
    RU,
    TH,
    RT = RU     // UserProperty.cs:232 spells Russian RT
}
