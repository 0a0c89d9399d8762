using UnityEngine;

// 새 등급 좀비 등장 팝업 (Scene_Lobby.NewZombieArriveUI). 코드에서 부르는 멤버는 없다
public class UINewZombieArrive : MonoBehaviour
{
}
