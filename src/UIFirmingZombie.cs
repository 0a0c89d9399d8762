using UnityEngine;

// 좀비 강화 창 (Scene_Lobby.FirmingZombieUI). 코드에서 부르는 멤버는 없다
public class UIFirmingZombie : MonoBehaviour
{
}
