/*
 * A plain holder for one zombie's runtime values: id, level, prefab, combat numbers, trait and
 * lobby data.
 */
using UnityEngine;

// runtime stats of one zombie
public class ZombieStatus
{
    public int ID;
    public int Level;
    public GameObject Prefab;
    public float MoveSpeed;
    public float AttackPower;
    public int AttackCount;
    public eTraitType TraitType;
    public float TraitFactor;
    public ZombieLobbyData LobbyData;
}
