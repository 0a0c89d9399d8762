using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss that plants a row of monsters across the field under it as it enters. Its skill hides it
/// in smoke: zombies pass through it while the smoke lasts.
/// </summary>
public class BossDustFlower : Monster
{
    protected override eMonsterSpawnType SpawnType { get { return eMonsterSpawnType.DustFlower; } }

    /// <summary>
    /// spacing is in tenths of a world unit; monsters that may not move stay on their grid point.
    /// </summary>
    public void createMonsterInGridLayout(float spacing, bool canMove)
    {
        Vector4 fence = CommonResources.PlayFence;
        float step = spacing * 0.1f;
        float y = transform.position.y - 1.5f;
        for (float x = fence.x + step * 0.5f; x < fence.y; x += step)
        {
            Monster mon = summon(summonID, canMove ? eMonsterSpawnType.Normal : eMonsterSpawnType.CenterSpawn_NoMove);
            mon.transform.position = new Vector3(x, y, 0f);
        }
    }

    protected override IEnumerator useSkill(List<Zombie> zombies)
    {
        playFX(App.Instance.FXElements.BossSmokeFX, transform.position);
        GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(SkillPlayTime * 3f);
        if (CurrentState != ePawnState.Death) GetComponent<Collider2D>().enabled = true;
    }
}
