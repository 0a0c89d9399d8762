using UnityEngine;

// 파견 완료 팝업 (Scene_Lobby.DispatchCompleteUI). 코드에서 부르는 멤버는 없다
public class UIDispatchComplete : MonoBehaviour
{
}
