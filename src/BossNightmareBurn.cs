using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss that summons monsters as it enters and turns into its burn-out form when it dies. Its skill
/// burns a charge off every zombie on the field; a zombie left with none dies.
/// </summary>
public class BossNightmareBurn : Monster
{
    [SerializeField] int burnOutID = 3002;
    [SerializeField] int summonCount = 3;

    BossNightmareBurnOut burnOut;

    protected override eMonsterSpawnType SpawnType { get { return eMonsterSpawnType.BossNightmareBurn; } }

    public void CreateNightmareBurnout()
    {
        burnOut = (BossNightmareBurnOut)summon(burnOutID, eMonsterSpawnType.BossNightmareBurnOut);
    }

    public void CreateSummonMonsters()
    {
        for (int i = 0; i < summonCount; i++) summon(summonID, eMonsterSpawnType.Normal);
    }

    protected override IEnumerator useSkill(List<Zombie> zombies)
    {
        foreach (Zombie z in zombies)
        {
            playFX(App.Instance.FXElements.BossBurnToZombieFX, z.transform.position);
            z.decreaseAttackCount();
            if (z.RemainAttCount <= 0) z.InstantDeath();
        }
        yield return new WaitForSeconds(SkillPlayTime);
    }

    protected override void onHPChanged()
    {
        if (CurrentHP > 0f) return;
        burnOut.transform.position = transform.position;
        burnOut.gameObject.SetActive(true);
        burnOut.SetEnabledCollider(true);
    }
}
