/*
 * Eases alpha toward 0 by unscaledDeltaTime times speed of what remains each frame, and stops once
 * it is at or below 0.01. It starts from the group's current alpha, so a window that is already
 * faded finishes without yielding.
 */
using System.Collections;
using UnityEngine;

// CanvasGroup 알파를 1 -> 0 으로 내리고 창을 끈다. 다음에 켤 때를 위해 알파는 되돌린다
public class FadeOutWindow
{
    readonly GameObject window;
    readonly float speed;

    public FadeOutWindow(GameObject window, float speed)
    {
        this.window = window;
        this.speed = speed;
    }

    public IEnumerator UIPlayFadeOut()
    {
        CanvasGroup group = window.GetComponent<CanvasGroup>();
        if (group == null) group = window.AddComponent<CanvasGroup>();

        while (group.alpha > 0.01f)
        {
            yield return null;
            group.alpha = Mathf.Lerp(group.alpha, 0f, Time.unscaledDeltaTime * speed);
        }

        window.SetActive(false);
        group.alpha = 1f;
    }
}
