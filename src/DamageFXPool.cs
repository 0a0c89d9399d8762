/*
 * Plays pooled damage effects on pop and pushes each back into the pool when its finish event
 * fires, capping how many are out at once.
 */
using UnityEngine;
using System;

/// <summary>
/// 受伤特效的Pool。
/// 显示完成后强制撤回。
/// </summary>
public class DamageFXPool : PositionObjectPool<FXDeactiveSelf>
{
    int activeCount = 0;
    Action canceler = () => { };

    public override FXDeactiveSelf PopBattleObj(Vector2 spawnPos)
    {
        // 最大显示数量确保
        if (activeCount > 30) return null;

        var fx = base.PopBattleObj(spawnPos);
        canceler = fx.OnFinishFX.SubscribeOnce(() => PushBattleObj(fx)); // 显示完成时Pool=强制回归
        fx.Play();
        activeCount++;
        return fx;
    }

    public override void PushBattleObj(FXDeactiveSelf target)
    {
        base.PushBattleObj(target);
        activeCount--;
    }

    private void OnDestroy()
    {
        canceler();
    }
}
