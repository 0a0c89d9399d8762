using System;
using System.Collections.Generic;
using System.Linq;

// Gem refunds for saves of older versions (UserProperty.DataModifyByUpdate), taken from the game
// tables: what was paid for, or earned up to, each level or zombie id.
public static class LiveUpdateReward
{
    static GameData data { get { return App.Instance.GameData; } }

    // cost of each level; the caller sums 0..level
    public static int[] RefundProductAuto1220 { get { return byKey(data.ProductAutoDic, d => d.GemCost); } }
    public static int[] RefundLobbyUpgrade1032 { get { return byKey(data.LobbyUpgradeDic, d => d.GemCost); } }
    public static int[] RefundUpgradeChance1032 { get { return byKey(data.UpgradeChanceDic, d => d.GemCost); } }

    // total paid up to each level
    public static int[] RefundDeadlyMachineUpgrade1039 { get { return total(byKey(data.DMUpgradeDic, d => d.GemCost)); } }
    public static int[] RefundUpgradeChance1039 { get { return total(byKey(data.UpgradeChanceDic, d => d.GemCost)); } }

    // first-composite rewards of every zombie up to the id, indexed by id - 100
    public static int[] RefundFirstCompositeZombieReward1039
    {
        get { return total(byKey(data.ZombieDic.ToDictionary(p => p.Key - 100, p => p.Value), d => d.FirstCompositeReward)); }
    }

    // set reward, indexed by the set's zombie id
    public static int[] RefundZombieSetReward1039 { get { return byKey(data.ZombieSetReward, r => r); } }

    static int[] byKey<T>(Dictionary<int, T> dic, Func<T, int> value)
    {
        int[] arr = new int[dic.Keys.Max() + 1];
        foreach (var pair in dic)
        {
            arr[pair.Key] = value(pair.Value);
        }
        return arr;
    }

    static int[] total(int[] arr)
    {
        for (int i = 1; i < arr.Length; i++)
        {
            arr[i] += arr[i - 1];
        }
        return arr;
    }
}
