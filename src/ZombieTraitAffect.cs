/*
 * Plays an effect for at least duration seconds. It activates the object, runs the optional
 * routine inside its own coroutine, waits out any time that is left, then calls onFinish and
 * deactivates the object.
 */
using System;
using System.Collections;
using UnityEngine;

// 좀비 특성 이펙트. 효과 루틴을 함께 돌리고, 끝나면 onFinish 후 꺼진다.
public class ZombieTraitAffect : MonoBehaviour
{
    [SerializeField] private float duration = 0.5f;

    public void Play(IEnumerator affectRoutine, Action onFinish)
    {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);
        StartCoroutine(play(affectRoutine, onFinish));
    }

    IEnumerator play(IEnumerator affectRoutine, Action onFinish)
    {
        float start = Time.time;
        if (affectRoutine != null)
            yield return affectRoutine;
        // With the default 0.5 s, a routine lasting 0.2 s gets 0.3 s more, and a routine longer
        // than 0.5 s gets no extra wait. onFinish must not be null.
        var remain = duration - (Time.time - start);
        if (remain > 0f)
            yield return new WaitForSeconds(remain);
        onFinish();
        gameObject.SetActive(false);
    }
}
