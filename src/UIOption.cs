using UnityEngine;

// 설정 창 (Scene_Lobby.OptionUI). 코드에서 부르는 멤버는 없다
public class UIOption : MonoBehaviour
{
}
