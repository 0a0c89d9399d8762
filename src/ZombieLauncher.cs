using System;
using UnityEngine;

// 전투에서 좀비를 위로 발사한다. onLaunched 에는 발사한 좀비의 ID, 없으면 -1 을 넘긴다.
public class ZombieLauncher : MonoBehaviour
{
    [SerializeField] private float spreadAngle = 15f;

    bool isReady;

    public void OnStageReady()
    {
        isReady = true;
    }

    public void OnStageFinish()
    {
        isReady = false;
    }

    // 기다리는 좀비 중 가장 앞(위)에 있는 좀비를 발사한다.
    public void LaunchZombie(Action<int> onLaunched)
    {
        Zombie front = null;
        foreach (var zombie in FindObjectsOfType<Zombie>())
        {
            if (zombie.CurrentState != ePawnState.Spawn) continue;
            if (front == null || zombie.transform.position.y > front.transform.position.y)
                front = zombie;
        }

        if (front == null)
            onLaunched(-1);
        else
            LaunchZombie(front, onLaunched, false);
    }

    // isTouched: 플레이어가 직접 누른 좀비는 똑바로, 대신 골라 준 좀비는 조금 흩어서 쏜다.
    public void LaunchZombie(Zombie zombie, Action<int> onLaunched, bool isTouched = true)
    {
        if (!isReady)
        {
            onLaunched(-1);
            return;
        }

        var angle = isTouched ? 0f : UnityEngine.Random.Range(-spreadAngle, spreadAngle);
        zombie.Launch(Quaternion.Euler(0f, 0f, angle) * Vector3.up);
        onLaunched(zombie.ZombieID);
    }
}
