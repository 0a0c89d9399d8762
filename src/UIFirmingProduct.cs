using UnityEngine;

// 생산 연구 창 (Scene_Lobby.FirmingProductUI). 코드에서 부르는 멤버는 없다
public class UIFirmingProduct : MonoBehaviour
{
}
