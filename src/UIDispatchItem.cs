using UnityEngine;

// 파견 창 목록의 한 칸 (UIElements.DispatchItem 프리팹). 코드에서 부르는 멤버는 없다
public class UIDispatchItem : MonoBehaviour
{
}
