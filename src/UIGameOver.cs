/*
 * Only holds references to the popup's texts, buttons and candy widgets, plus a needed candy
 * count; it has no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

// 게임 오버 팝업. 내용은 BattlePage/ShowdownPage 가 채운다.
public class UIGameOver : MonoBehaviour
{
    public Text GoldText;
    public Text GemText;
    public Text Countdown;
    public Button GameOverButton;

    [Space(10)]
    public GameObject CandyObj;
    public Button CandyBttn;
    public Text CandyDiscript;
    public Text CurrentCandyCountText;
    public int NeedCandyCount;
}
