/*
 * Each popped candy starts bouncing, with OnFinish set to push it back into this pool.
 */
using UnityEngine;

public class CandyPool : PositionObjectPool<UICandy>
{
    public override UICandy PopBattleObj(Vector2 spawnPos)
    {
        var candyUI = base.PopBattleObj(spawnPos);
        candyUI.OnFinish = PushBattleObj;
        candyUI.StartBounce();
        return candyUI;
    }
}
