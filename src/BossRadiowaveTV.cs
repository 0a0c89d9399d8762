using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss with a hidden partner, the super star, that comes out when the TV is down to half its HP,
/// and an electric tower beside it. Its skill sends electricity through every zombie on the field,
/// freezing it.
/// </summary>
public class BossRadiowaveTV : Monster
{
    [SerializeField] int superStarID = 3001;

    Monster superStar;

    protected override eMonsterSpawnType SpawnType { get { return eMonsterSpawnType.BossRadiowaveTV; } }

    public void CreateRadiowaveSuperStar()
    {
        superStar = summon(superStarID, eMonsterSpawnType.BossRadiowaveSuperStar);
    }

    public void CreateElectricTower()
    {
        GameObject tower = Instantiate(App.Instance.FXElements.BossRadiowaveStaffElectricTower, transform.parent);
        tower.transform.position = transform.position + Vector3.right * 1.8f;
    }

    protected override IEnumerator useSkill(List<Zombie> zombies)
    {
        foreach (Zombie z in zombies)
        {
            playFX(App.Instance.FXElements.BossElectricWholeZombieFX, z.transform.position);
            z.freeze();
        }
        yield return new WaitForSeconds(SkillPlayTime);
    }

    protected override void onHPChanged()
    {
        if (superStar == null || CurrentHP >= MaxHP * 0.5f) return;
        superStar.transform.position = transform.position + Vector3.down * 1.5f;
        superStar.gameObject.SetActive(true);
        superStar = null;
    }
}
