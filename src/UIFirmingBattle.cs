using UnityEngine;

// 전투 연구 창 (Scene_Lobby.FirmingBattleUI). 코드에서 부르는 멤버는 없다
public class UIFirmingBattle : MonoBehaviour
{
}
