using UnityEngine;

// 발명 창 (Scene_Lobby.InventionUI). 코드에서 부르는 멤버는 없다
public class UIInvention : MonoBehaviour
{
}
