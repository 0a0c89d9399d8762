using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss at a fixed point near the top: its skill pushes the zombies away from it and sends out a
/// ghost that wanders below it (MonsterMovePatternGhostInBossStage).
/// </summary>
public class BossPhantomShip : Monster
{
    protected override eMonsterSpawnType SpawnType { get { return eMonsterSpawnType.BossPhantomShip; } }

    protected override IEnumerator useSkill(List<Zombie> zombies)
    {
        FXElements fx = App.Instance.FXElements;
        foreach (Zombie z in zombies)
        {
            playFX(fx.BossPhantomShipPushToZombieFX, z.transform.position);
            z.pushZombie((z.transform.position - transform.position).normalized * 10f);
        }
        playFX(fx.BossSummonsMonsterFX, transform.position);
        summon(summonID, eMonsterSpawnType.GhostInBossStage);
        yield return new WaitForSeconds(SkillPlayTime);
    }
}
