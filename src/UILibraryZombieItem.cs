/*
 * Holds the references for one zombie slot or set button and turns a level and an open-claim count
 * into text through write-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILibraryZombieItem : MonoBehaviour
{
    public Button Select;

    public Text BottomText;

    public RectTransform ZombieParent;

    public GameObject UnknownMask;

    public GameObject ZombieObj;

    public GameObject CandyAbleObj;

    public Text CandyAmount;

    public Text Discript;

    public Text NameText;

    public Text GetText;

    public Text RemainRewardCount;

    #region 게임내 변수

    /// <summary>
    /// Shows the level as Lv. followed by the number.
    /// </summary>
    public int Level
    {
        set { this.BottomText.text = string.Format("Lv.{0}", value); }
    }

    /// <summary>
    /// Zero hides the badge; any other value shows an x followed by the count.
    /// </summary>
    public int RemainCount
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
