using UnityEngine;

// 남은 시간이 붙은 버프 아이콘 (Scene_Lobby.BuffIconGold/Attack/Speed). 코드에서 부르는 멤버는 없다
public class UIBuffIconWithTime : MonoBehaviour
{
}
