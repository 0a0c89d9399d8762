using UnityEngine;

// 업적 창 (Scene_Lobby.AchieveUI). 코드에서 부르는 멤버는 없다
public class UIAchievement : MonoBehaviour
{
}
