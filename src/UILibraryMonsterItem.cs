/*
 * Holds the references for one library slot and turns kill counts and remaining-claim counts into
 * text. Both properties are write-only and only update the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILibraryMonsterItem : MonoBehaviour
{
    public Button Select;

    public Text BottomText;

    public RectTransform MonsterParent;

    public GameObject UnknownMask;

    public GameObject MonsterObj;

    public GameObject GoldAbleObj;

    public Text GoldAmount;

    public Text NameText;

    public Text RemainRewardCount;

    #region 게임내 변수

    /// <summary>
    /// Shows the count as an x followed by the language module's Unit form of the number.
    /// </summary>
    public long KillCount
    {
        set { this.BottomText.text = string.Format("x{0}", App.Instance.Lang.Unit(value)); }
    }

    /// <summary>
    /// Zero hides the badge instead of showing x0.
    /// </summary>
    public long RemainCount
    {
        set
        {
            // 리워드 획득 안할거면 0

            if (value == 0)
            {
                this.RemainRewardCount.gameObject.SetActive(false);
            }
            else
            {
                this.RemainRewardCount.text = string.Format("x{0}", value);
                this.RemainRewardCount.gameObject.SetActive(true);
            }
        }
    }

    #endregion
}
