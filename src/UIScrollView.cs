using UnityEngine;

// 스크롤 목록 창의 바탕 (UILibraryZombie). 코드에서 부르는 멤버는 없다
public class UIScrollView : MonoBehaviour
{
}
