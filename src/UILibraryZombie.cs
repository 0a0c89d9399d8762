/*
 * Builds the zombie page of the library in lines of five slots, each line ending in a set button.
 * It pays gems for every hundred levels of a zombie and once for each completed line. Initialize
 * is a coroutine that raises InInitProgress, creates every line and slot a frame at a time, keys
 * slots by zombie ID in itemList and set buttons by the line's last ID in setItemList, wires the
 * claim handlers, and finally sets Initialized. RefreshUI needs both maps filled. It sets each
 * slot and set button from the zombie levels, the claimed levels and the highest zombie met, then
 * calls IsExistLibZomReward to update RewardNoticeIcon, which must be assigned first.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine;
using UniRx;

public class UILibraryZombie : UIScrollView
{
    #region UI & 외부변수

    public Transform ItemParent;

    private bool initialized = false;

    /// <summary>
    /// Levels per claim: one claim for each full hundred levels.
    /// </summary>
    const int rewardRepeat = 100;

    #endregion

    #region 외부 변수

    UserProperty up;

    GameData gd;
    App App;

    #endregion

    #region 게임 내 변수

    /// <summary>
    /// True only while Initialize is running.
    /// </summary>
    public bool InInitProgress;

    private Dictionary<int, UILibraryZombieItem> itemList = new Dictionary<int, UILibraryZombieItem>();

    /// <summary>
    /// Set buttons, keyed by the last zombie ID of their line, e.g. 105.
    /// </summary>
    private Dictionary<int, UILibraryZombieItem> setItemList = new Dictionary<int, UILibraryZombieItem>();

    private List<IDisposable> cancelers = new List<IDisposable>();

    protected List<Action> txtCanceler = new List<Action>();

    readonly Color enableColor = new Color(61 / 255f, 136 / 255f, 189 / 255f, 0.4f);
    readonly Color setEnableColor = new Color(61 / 255f, 136 / 255f, 189 / 255f, 1f);
    readonly Color disableColor = new Color(0.2f, 0.2f, 0.2f, 0.2f);

    public bool Initialized
    {
        get { return this.initialized; }
    }

    /// <summary>
    /// Must be assigned before RefreshUI or IsExistLibZomReward runs, because both turn it on or
    /// off.
    /// </summary>
    public GameObject RewardNoticeIcon { get; set; }

    #endregion

    #region 초기화 및 해제

    private void Awake()
    {
        this.up = App.Instance.UserProperty;
        this.gd = App.Instance.GameData;
        this.App = App.Instance;
    }

    #endregion

    #region 메서드

    /// <summary>
    /// Called with the gem amount and two true flags on each claim; its result is ignored.
    /// </summary>
    public System.Func<long, bool, bool, bool> ChangeGem { private get; set; }

    public IEnumerator Initialize()
    {
        this.InInitProgress = true;

        // 생성해야할 라인 갯수. n개씩 생성하므로 나누기 수로 나눠줘야한다. (시작인덱스간의 거리)
        int MaxGradeID = gd.MaxZombieID;
        
        // lineLastID is the last ID of the line. For example, 105 covers 101 to 105.
        for (int lineLastID = 105; lineLastID < MaxGradeID + 1; lineLastID += 5)
        {
            var lineObj = Instantiate(App.UIElements.LibraryZomLine.gameObject);
            lineObj.transform.SetParent(this.ItemParent);
            lineObj.transform.localScale = Vector3.one;
            lineObj.transform.localPosition = Vector3.zero;
            var line = lineObj.GetComponent<UILibraryZombieLine>();
            
            yield return null;

            // i counts down so slot 4 − i holds lineLastID − i: 101 goes in slot 0 and 105 in slot
            // 4.
            for (int i = 4; i > -1; i--)
            {
                var item = line.ZomItem[4 - i];
                int zomID = lineLastID - i;

                // 프리팹 가져옴.
                var refZomObj = App.ZomElements.GetPrefab(zomID).gameObject;

                // 가져온 프리팹을 복사해서 인벤토리에 넣어줌.
                var copyZomObj = Instantiate(refZomObj);
                // Unlike the monster pages, every zombie gets a copy here. Which zombies the
                // player has met is applied later by RefreshUI.
                item.ZombieObj = copyZomObj;
                copyZomObj.transform.SetParent(item.ZombieParent);
                copyZomObj.transform.localPosition = Vector3.zero;

                // Multiplies the parent's current scale by a fixed 20. IDs from 136 upward get a
                // further 0.88, for 17.6 overall.
                item.ZombieParent.localScale *= 20;

                if (zomID >= 136)
                {
                    item.ZombieParent.localScale *= .88f;
                }

                var copyZom = copyZomObj.GetComponent<Zombie>();
                copyZom.ZombieID = zomID;
                copyZom.SetIconMode(false);

                // Keeps the name in step with the language. The returned action is invoked in
                // OnDestroy.
                Action ApplyWord = () => 
                { item.NameText.text = App.Lang.Word(zomID); };

                this.txtCanceler.Add(App.OnChangeLang.Subscribe((eLang lang) =>
                { ApplyWord(); }));

                item.NameText.text = App.Lang.Word(zomID);
                item.NameText.gameObject.SetActive(true);

                item.RemainCount = 0;
                this.itemList.Add(zomID, item);
                yield return null;
            }

            // The line's set button is registered after its five slots.
            this.setItemList.Add(lineLastID, line.SetBttn);
        }

        foreach (var key in this.itemList.Keys)
        {
            // Every slot gets a handler, whether known or not; RefreshUI disables the buttons that
            // cannot claim.
            var canceler = this.itemList[key].Select.OnClickAsObservable().Subscribe(_ =>
            {
                // Raises the claimed level first, then looks up the reward for that new level. For
                // example, claimed 0 becomes 100 and pays LibraryLvRewardDic[100], the same entry
                // RefreshUI shows as the next reward.
                up.LibZomLvRewardAcceptDic[key] += rewardRepeat;

                int repeat = up.LibZomLvRewardAcceptDic[key];

                int reward = this.gd.ZombieDic[key].LibraryLvRewardDic[repeat];
                ChangeGem(reward, true, true);
                this.RefreshUI();
            });

            this.cancelers.Add(canceler);

            // Picks the keys that end a line, such as 105 and 110, since (105 − 100) % 5 = 0. Sets
            // already claimed when the page is built are skipped, so a claimed set gets no handler
            // at all.
            if ((key - rewardRepeat) % 5 == 0 && !up.LibZomSetRewardAcceptDic[key])
            {
                var setCanceler = this.setItemList[key].Select.OnClickAsObservable().Subscribe(_ => 
                {
                    // Pays the set's gems, marks the set claimed and redraws the page, which greys
                    // out the button.
                    int setReward = this.gd.ZombieSetReward[key];
                    this.ChangeGem(setReward, true, true);
                    up.LibZomSetRewardAcceptDic[key] = true;
                    this.RefreshUI();
                });
                this.cancelers.Add(setCanceler);
            }
        }

        this.initialized = true;
        this.InInitProgress = false;
    }

    /// <summary>
    /// Every ID from 101 to MaxZombieID is read from itemList and the user dictionaries, so
    /// Initialize must have finished first.
    /// </summary>
    public void RefreshUI()
    {
        // 생성해야할 라인 갯수. n개씩 생성하므로 나누기 수로 나눠줘야한다. (시작인덱스간의 거리)
        int MaxGradeID = gd.MaxZombieID;
        var player = this.up;

        // 최대 조우한 몬스터
        int grade = player.MaxGradeZombieID;

        for (int id = 101; id < MaxGradeID + 1; id++)
        {
            // IDs above the highest zombie met are masked, and their copies are hidden.
            if (id > grade)
            {
                this.itemList[id].UnknownMask.SetActive(true);
                this.itemList[id].ZombieObj.SetActive(false);
                this.itemList[id].CandyAbleObj.SetActive(false);
                this.itemList[id].BottomText.gameObject.SetActive(false);
                this.itemList[id].NameText.gameObject.SetActive(false);

                this.itemList[id].Select.image.color = this.disableColor;
                this.itemList[id].Select.enabled = false;
            }
            else
            {
                this.itemList[id].UnknownMask.SetActive(false);
                this.itemList[id].ZombieObj.SetActive(true);
                this.itemList[id].BottomText.gameObject.SetActive(true);
                this.itemList[id].NameText.gameObject.SetActive(true);

                // 대상 조각의 레벨
                int lv = player.ZombieLevelDic[id];
                this.itemList[id].Level = lv;

                // 대상 몬스터의 레벨을 획득한 레벨값 
                int repeat = lv / rewardRepeat * rewardRepeat;

                if (player.LibZomLvRewardAcceptDic[id] >= repeat)
                {
                    this.itemList[id].RemainCount = 0;
                    this.itemList[id].Select.image.color = this.disableColor;
                    this.itemList[id].Select.enabled = false;
                    this.itemList[id].CandyAbleObj.SetActive(false);
                }
                else
                {
                    this.itemList[id].Select.image.color = this.enableColor;
                    this.itemList[id].Select.enabled = true;

                    // 타겟 레벨 + 100에 대한 캔디 보상값

                    int toGetLv = player.LibZomLvRewardAcceptDic[id] + rewardRepeat;
                    int candyCount = this.gd.ZombieDic[id].LibraryLvRewardDic[toGetLv];
                    // The #,### format prints nothing for 0 and adds group separators above 999.
                    this.itemList[id].CandyAmount.text = string.Format("{0:#,###}", candyCount);
                    this.itemList[id].CandyAbleObj.SetActive(true);

                    // 남은 받기 횟수
                    var remainCount = (repeat - player.LibZomLvRewardAcceptDic[id]) / rewardRepeat;
                    this.itemList[id].RemainCount = remainCount;
                }
            }
        }

        // Every part of the set button is hidden first; the branches below turn on only what each
        // state needs.
        for (int setID = 105; setID < MaxGradeID + 1; setID += 5)
        {
            this.setItemList[setID].CandyAbleObj.SetActive(false);
            this.setItemList[setID].UnknownMask.SetActive(false);
            this.setItemList[setID].ZombieParent.gameObject.SetActive(false);
            this.setItemList[setID].BottomText.gameObject.SetActive(false);
            this.setItemList[setID].Discript.gameObject.SetActive(false);
            this.setItemList[setID].NameText.gameObject.SetActive(false);
            this.setItemList[setID].GetText.gameObject.SetActive(false);

            // Set names are looked up under the line's last ID plus 900000, e.g. 900105 for the
            // line ending at 105.
            int wordKey = setID + 900000;
            this.setItemList[setID].NameText.text = App.Lang.Word(wordKey);

            // A set is closed when its line runs past the highest zombie met, which shows the
            // mask, or when it is already claimed, which shows its description and name. In both
            // cases the button is greyed out and disabled.
            if (setID > grade || player.LibZomSetRewardAcceptDic[setID])
            {
                if (setID > grade)
                {
                    this.setItemList[setID].UnknownMask.SetActive(true);
                }
                else
                {
                    this.setItemList[setID].Discript.gameObject.SetActive(true);
                    this.setItemList[setID].NameText.gameObject.SetActive(true);
                }

                this.setItemList[setID].CandyAbleObj.SetActive(false);
                this.setItemList[setID].GetText.gameObject.SetActive(false);

                this.setItemList[setID].Select.image.color = Color.gray;
                this.setItemList[setID].Select.enabled = false;
            }
            else
            {
                // An open set shows the full-alpha tint, the candy amount, the name and the get
                // text.
                this.setItemList[setID].Select.image.color = this.setEnableColor;
                this.setItemList[setID].Select.enabled = true;

                int candyAmount = this.gd.ZombieSetReward[setID];
                this.setItemList[setID].CandyAbleObj.SetActive(true);
                this.setItemList[setID].CandyAmount.text = string.Format("{0:#,###}", candyAmount);
                this.setItemList[setID].NameText.gameObject.SetActive(true);
                this.setItemList[setID].GetText.gameObject.SetActive(true);
            }
        }

        // 전체적 체크 필요하니 다시 돌림.
        this.IsExistLibZomReward();
    }

    /// <summary>
    /// Hides RewardNoticeIcon first. It then shows the icon and returns true at the first zombie
    /// met with a level block left to claim. If there is none, it does the same for the first
    /// unclaimed set at or below the highest zombie met.
    /// </summary>
    public bool IsExistLibZomReward()
    {
        this.RewardNoticeIcon.SetActive(false);

        // 최대조우 몬스터
        int grade = this.up.MaxGradeZombieID;

        foreach (int zomID in this.up.ZombieLevelDic.Keys)
        {
            // 조회하는 몬스터가 최대조우 몬스터보다 클수 없음.
            if (zomID > grade)
            {
                continue;
            }

            // 100 단위로 만든 몬스터 레벨
            int lv = this.up.ZombieLevelDic[zomID];

            // 이 레벨대에 해당하는 100단위 몬스터 레벨.
            int monLv = lv / rewardRepeat * rewardRepeat;

            // 이미 보상을 획득한 수령 레벨값.
            if (up.LibZomLvRewardAcceptDic[zomID] >= monLv)
            {
                continue;
            }

            this.RewardNoticeIcon.SetActive(true);
            return true;
        }

        // 세트 보상에 대해서도 체크해준다.
        foreach (int zomGroup in this.up.LibZomSetRewardAcceptDic.Keys)
        {
            // Only sets whose key is at or below the highest zombie met, and that are not yet
            // claimed, count.
            if (zomGroup > grade || up.LibZomSetRewardAcceptDic[zomGroup])
            {
                continue;
            }

            this.RewardNoticeIcon.SetActive(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Disposes the click subscriptions and invokes each action returned by the language
    /// subscriptions.
    /// </summary>
    private void OnDestroy()
    {
        foreach (var canceler in this.cancelers)
        {
            canceler.Dispose();
        }

        for (int i = 0; i < this.txtCanceler.Count; ++i)
        {
            this.txtCanceler[i]();
        }
    }

    #endregion
}
