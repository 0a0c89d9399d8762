/*
 * Holds the completion window's effect, exit button and countdown text.
 */
using UnityEngine;
using UnityEngine.UI;

// 쇼다운 완료 창.
public class UIShowdownComplete : MonoBehaviour
{
    public FXDeactiveSelf UIFX;
    public Button ExitButton;
    public Text CountdownTxt;
}
