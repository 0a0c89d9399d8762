/*
 * One monster row held as plain public fields, including its Prefab GameObject.
 */
using UnityEngine;

// Monster table row
public class MonsterStatusDB
{
    public int NameID;
    public float MaxHP;
    public float MaxShield;
    public long Reward;
    public int GemReward;
    public long LibKillReward;
    public GameObject Prefab;
}
