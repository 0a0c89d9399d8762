using UnityEngine;
using UnityEngine.UI;

// 전투 나가기 확인 팝업.
public class UIExitGame : MonoBehaviour
{
    public Button Yes;
    public Button No;
}
