using UnityEngine;

// 캔디 구매 완료 팝업 (Scene_Lobby.CandyReceivePopup). 코드에서 부르는 멤버는 없다
public class UIBuyCandyCompletePopup : MonoBehaviour
{
}
