using UnityEngine;

// 특별 이벤트 창 (Scene_Lobby.SpecialEvent). 코드에서 부르는 멤버는 없다
public class UISpecialEvent : MonoBehaviour
{
}
