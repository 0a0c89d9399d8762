/*
 * Each public method returns the same timed routine with its own duration. The routine shows the
 * curtain, waits that many seconds of scaled time, then keeps it on only when closing. The caller
 * must drive the enumerator.
 */
using System.Collections;
using UnityEngine;

// 스테이지 막. 닫히면 켜진 채로 남고, 열리면 꺼진다. (MicroCoroutine 용: null 만 yield 한다)
public class CurtainFX : MonoBehaviour
{
    [SerializeField] private float openTime = 0.5f;
    [SerializeField] private float bossOpenTime = 1.5f;
    [SerializeField] private float closeTime = 0.5f;

    public IEnumerator StageOpening()
    {
        return play(openTime, false);
    }

    public IEnumerator BossStageOpening()
    {
        return play(bossOpenTime, false);
    }

    public IEnumerator StageClosing()
    {
        return play(closeTime, true);
    }

    IEnumerator play(float time, bool closed)
    {
        gameObject.SetActive(true);
        for (float t = 0f; t < time; t += Time.deltaTime)
            yield return null;
        gameObject.SetActive(closed);
    }
}
