/*
 * Plays pooled death effects on pop, and each is pushed back into the pool when its finish event
 * fires.
 */
using UnityEngine;
using System;

/// <summary>
/// 怪物被杀后显示特效的Pool。
/// 显示完成后强制撤回。
/// </summary>
public class DeathFXPool : PositionObjectPool<FXDeactiveSelf>
{
    Action canceler = () => { };

    public override FXDeactiveSelf PopBattleObj(Vector2 spawnPos)
    {
        var fx = base.PopBattleObj(spawnPos);
        canceler = fx.OnFinishFX.SubscribeOnce(() => PushBattleObj(fx)); // 显示完成时Pool=强制回归
        fx.Play();
        return fx;
    }

    private void OnDestroy()
    {
        // Detaches the stored finish subscription when the pool object is destroyed.
        canceler();
    }
}
