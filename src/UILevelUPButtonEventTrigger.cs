using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// 누르고 있으면 레벨업을 반복하는 버튼의 바탕. OnPointerDown/OnPointerUp 은
// 버튼의 EventTrigger(PointerDown/PointerUp)에 연결한다
public abstract class UILevelUPButtonEventTrigger : MonoBehaviour
{
    public Button LevelUPButton;

    // 한 번 누른 것과 구분하려고 이만큼 누르고 있어야 반복이 시작된다
    const float holdDelay = 0.5f;

    public bool IsButtonHold { get; private set; }

    public abstract IEnumerator OnHoldButton();

    public void OnPointerDown()
    {
        if (IsButtonHold) return;

        IsButtonHold = true;
        StartCoroutine(hold());
    }

    public void OnPointerUp()
    {
        IsButtonHold = false;
    }

    void OnDisable()
    {
        IsButtonHold = false;
    }

    IEnumerator hold()
    {
        yield return new WaitForSeconds(holdDelay);

        if (IsButtonHold) yield return OnHoldButton();
    }
}
