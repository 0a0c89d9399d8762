using UnityEngine;

// 로비 알림 창 (Scene_Lobby.AwarenessUI). 코드에서 부르는 멤버는 없다
public class UIAwareness : MonoBehaviour
{
}
