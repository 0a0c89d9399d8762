using UnityEngine;
using UnityEngine.UI;

// 자동 공격 켜기/끄기 버튼과 게이지.
public class UIAutoAttack : MonoBehaviour
{
    public Button OnOffButton;
    public GameObject OnImage;
    public GameObject OffImage;
    public Slider Gauge;
}
