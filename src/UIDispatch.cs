using UnityEngine;

// 파견 창 (Scene_Lobby.DispatchUI). 코드에서 부르는 멤버는 없다
public class UIDispatch : MonoBehaviour
{
}
