/*
 * Each popped gold coin starts bouncing, with OnFinish set to push it back into this pool.
 */
using UnityEngine;

public class GoldCoinPool : PositionObjectPool<UIGoldCoin>
{
    public override UIGoldCoin PopBattleObj(Vector2 spawnPos)
    {
        var coinUI = base.PopBattleObj(spawnPos);
        coinUI.OnFinish = PushBattleObj;
        coinUI.StartBounce();
        return coinUI;
    }
}
