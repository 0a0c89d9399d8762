using UnityEngine;

// 보고서 창의 한 줄 (UIElements.ReportDetailLine 프리팹). 코드에서 부르는 멤버는 없다
public class UIReportDetailLine : MonoBehaviour
{
}
