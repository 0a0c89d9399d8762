using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// 누르고 있으면 레벨업을 반복하는 버튼의 바탕.
public abstract class UILevelUPButtonEventTrigger : MonoBehaviour
{
    public Button LevelUPButton;

    public bool IsButtonHold { get; private set; }

    public abstract IEnumerator OnHoldButton();
}
