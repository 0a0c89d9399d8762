using UnityEngine;

// HP 게이지 프리팹 (FXElements.Gauge). 코드에서 쓰는 멤버는 없다.
public class UIHPBar : MonoBehaviour
{
}
