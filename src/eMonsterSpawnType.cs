/// <summary>
/// Normal, CenterSpawn_NoMove, GhostInBossStage, eleven Boss kinds and DustFlower, with values 0 to
/// 14.
/// </summary>
public enum eMonsterSpawnType
{
    Normal,
    CenterSpawn_NoMove,
    GhostInBossStage,
    BossMotherShip,
    BossHeadhunter,
    BossPhantomShip,
    BossDrChicken,
    BossRedHood,
    BossRadiowaveTV,
    BossRadiowaveSuperStar,
    BossNightmareBurn,
    BossNightmareBurnOut,
    BossSeimei,
    BossPrince,
    DustFlower
}
