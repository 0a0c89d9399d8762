using UnityEngine;

// 파견 취소 팝업 (Scene_Lobby.DispatchCancelUI). 코드에서 부르는 멤버는 없다
public class UIDispatchCancel : MonoBehaviour
{
}
