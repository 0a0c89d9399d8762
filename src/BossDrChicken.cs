using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss behind a wire fence: the fence stops zombies in the first phase, until half its HP is gone.
/// Its skill pushes the zombies on the field back to the bottom of the screen.
/// </summary>
public class BossDrChicken : Monster
{
    GameObject wireFence;

    protected override eMonsterSpawnType SpawnType { get { return eMonsterSpawnType.BossDrChicken; } }

    public void CreateWireFenceFromFirstPhase()
    {
        Vector4 fence = CommonResources.PlayFence;
        Vector2 pos = transform.position + Vector3.down * 1.5f;
        wireFence = CommonResources.CreateWall(transform.parent, "Wall", pos, new Vector2((fence.y - fence.x) * 0.4f, 0.2f));
    }

    protected override IEnumerator useSkill(List<Zombie> zombies)
    {
        Camera cam = App.Instance.MainCamera;
        float bottom = cam.transform.position.y - cam.orthographicSize;
        foreach (Zombie z in zombies)
        {
            playFX(App.Instance.FXElements.BossPushFX, z.transform.position);
            z.pushZombieToScreenBottom(new Vector2(0f, bottom - z.transform.position.y) * 4f);
        }
        yield return new WaitForSeconds(SkillPlayTime);
    }

    protected override void onHPChanged()
    {
        if (wireFence != null && CurrentHP < MaxHP * 0.5f) Destroy(wireFence);
    }
}
