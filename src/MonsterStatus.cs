using UnityEngine;

// runtime stats of one monster
public class MonsterStatus
{
    public int ID;
    public GameObject Prefab;
    public float MaxHP;
    public float MaxShield;
    public long Reward;
}
