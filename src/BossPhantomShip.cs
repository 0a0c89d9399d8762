/// <summary>
/// Boss at a fixed point near the top; its ghosts wander below it (MonsterMovePatternGhostInBossStage).
/// </summary>
public class BossPhantomShip : Monster
{
    protected override eMonsterSpawnType SpawnType { get { return eMonsterSpawnType.BossPhantomShip; } }
}
