using UnityEngine;

// 보고서 창 (Scene_Lobby.ReportUI). 코드에서 부르는 멤버는 없다
public class UIReport : MonoBehaviour
{
}
