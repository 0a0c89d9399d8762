using UnityEngine;

/// <summary>
/// Second form of BossNightmareBurn: made hidden with its collider off, shown when the first form dies.
/// </summary>
public class BossNightmareBurnOut : Monster
{
    protected override eMonsterSpawnType SpawnType { get { return eMonsterSpawnType.BossNightmareBurnOut; } }

    public void SetEnabledCollider(bool enabled)
    {
        foreach (Collider2D c in GetComponentsInChildren<Collider2D>(true)) c.enabled = enabled;
    }
}
