/*
 * Each frame alpha closes unscaledDeltaTime times speed of the remaining gap to 1, then snaps to 1
 * once it passes 0.99. For example, speed 10 at 60 fps closes about a sixth of the gap per frame.
 */
using System.Collections;
using UnityEngine;

// 창을 켜고 CanvasGroup 알파를 0 -> 1 로 올린다 (마이크로 코루틴, 일시정지 중에도 동작)
public class FadeInWindow
{
    readonly GameObject window;
    readonly float speed;

    public FadeInWindow(GameObject window, float speed)
    {
        this.window = window;
        this.speed = speed;
    }

    public IEnumerator UIPlayFadeIn()
    {
        CanvasGroup group = window.GetComponent<CanvasGroup>();
        if (group == null) group = window.AddComponent<CanvasGroup>();

        group.alpha = 0f;
        window.SetActive(true);

        while (group.alpha < 0.99f)
        {
            yield return null;
            group.alpha = Mathf.Lerp(group.alpha, 1f, Time.unscaledDeltaTime * speed);
        }

        group.alpha = 1f;
    }
}
