/*
 * Holds one zombie's table values and builds its per-level attack tables and library rewards.
 */
using System.Collections.Generic;
using UnityEngine;

// Zombie table row and its per-level data
public class ZombieStatusDB
{
    public int NameID;
    public float MoveSpeed;
    public float BaseAttackPower;
    public float AttackPowerPerLv;
    public long MoneySeedCost;
    public long CompositeCost;
    public int Dispatch1mReward;
    public int FirstCompositeReward;
    public int LvRewardSeed;
    public GameObject Prefab;
    public Dictionary<int, ZombieLevelDB> LevelProperty = new Dictionary<int, ZombieLevelDB>();
    public Dictionary<int, int> LibraryLvRewardDic = new Dictionary<int, int>();    // library candy per 100 levels

    // Levels 0..maxLevel: attack grows linearly, one more attack every 250 levels.
    public void MakeZombieLevelDB(int maxLevel, float baseAttackPower, float attackPowerPerLv, long moneySeedCost)
    {
        for (int lv = 0; lv <= maxLevel; lv++)
        {
            // Calling this again overwrites each level's entry. Levels 0 and 1 both get the base
            // attack power, and level 10 gets base + 9 × perLv. AttackCount is 3 up to level 249
            // and 4 from 250.
            LevelProperty[lv] = new ZombieLevelDB()
            {
                AttackPower = baseAttackPower + attackPowerPerLv * Mathf.Max(0, lv - 1),
                AttackCount = 3 + lv / 250
            };
            // LvRewardSeed is read from the field, so it must be set before this call; for
            // example, a seed of 5 gives 15 at level 300.
            if (lv > 0 && lv % 100 == 0)
            {
                LibraryLvRewardDic[lv] = LvRewardSeed * (lv / 100);
            }
        }
    }
}
