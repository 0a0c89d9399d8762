using UnityEngine;

// 노치가 있는 화면에서 UI 가 안전 영역(Screen.safeArea) 안에 들도록 이 영역을 맞춘다
public class SetUIBoundsForiPhoneX : MonoBehaviour
{
    void Awake()
    {
        RectTransform rect = (RectTransform)transform;
        Rect safe = Screen.safeArea;

        rect.anchorMin = new Vector2(safe.x / Screen.width, safe.y / Screen.height);
        rect.anchorMax = new Vector2(safe.xMax / Screen.width, safe.yMax / Screen.height);
    }
}
