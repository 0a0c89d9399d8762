using UnityEngine;

// 캔디 상점 (Scene_Lobby.CandyShopUI). 코드에서 부르는 멤버는 없다
public class UICandyShop : MonoBehaviour
{
}
