// Stand-in for the LeanTween tween library: move along a bezier path over scaled game time on the
// stand-in's frame loop (UniRx's hidden runner), then onComplete.
using System;
using System.Collections;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutSine
}

public class LTBezierPath
{
    public Vector3[] pts;

    public LTBezierPath(Vector3[] pts)
    {
        this.pts = pts;
    }
}

public class LTDescr
{
    internal LeanTweenType ease;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    // path: cubic bezier segments of four points each (start, handle, handle, end).
    public static LTDescr move(GameObject gameObject, Vector3[] path, float time)
    {
        var d = new LTDescr();
        UniRx.MainThreadDispatcher.StartRoutine(run(d, gameObject, path, time));
        return d;
    }

    static IEnumerator run(LTDescr d, GameObject go, Vector3[] path, float time)
    {
        float t = 0f;
        do
        {
            yield return null;
            t += Time.deltaTime;
            float k = Mathf.Min(1f, t / time);
            if (d.ease == LeanTweenType.easeOutSine) k = Mathf.Sin(k * Mathf.PI * 0.5f);
            // the object may be destroyed meanwhile; onComplete still comes
            if (go != null) go.transform.position = point(path, k);
        }
        while (t < time);
        d.onComplete?.Invoke();
    }

    static Vector3 point(Vector3[] p, float k)
    {
        int n = p.Length / 4;
        int s = Mathf.Min((int)(k * n), n - 1);
        float u = k * n - s, v = 1f - u;
        s *= 4;
        return v * v * v * p[s] + 3f * v * v * u * p[s + 1] + 3f * v * u * u * p[s + 2] + u * u * u * p[s + 3];
    }
}
