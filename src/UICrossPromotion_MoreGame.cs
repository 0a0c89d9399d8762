/*
 * Opens and closes the more-games window, setting App's IsShowingCrossPromotion to match; the
 * window starts hidden.
 */
using UnityEngine;

// 교차 홍보 '더 많은 게임' 창. 내용이 로드되었을 때(App.IsLoadedCrossPromotion_MoreGame)만 App 이 연다
public class UICrossPromotion_MoreGame : MonoBehaviour
{
    public GameObject MoreGameWindow;

    public bool IsConditionAllGreen
    {
        // False while any cross promotion, this window or the one-game ad, is on screen, or while
        // the device has no network.
        get { return PhoneInfo.IsEnableNetwork && !App.Instance.IsShowingCrossPromotion; }
    }

    void Awake()
    {
        MoreGameWindow.SetActive(false);
    }

    public void ShowMoreGame()
    {
        MoreGameWindow.SetActive(true);
        App.Instance.IsShowingCrossPromotion = true;
    }

    public void SelfHide()
    {
        MoreGameWindow.SetActive(false);
        App.Instance.IsShowingCrossPromotion = false;
    }
}
