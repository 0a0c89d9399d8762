using UnityEngine;

// 계정 레벨업 팝업 (Scene_Lobby.AccountLevelUpUI). 코드에서 부르는 멤버는 없다
public class UIAccountLevelUp : MonoBehaviour
{
}
