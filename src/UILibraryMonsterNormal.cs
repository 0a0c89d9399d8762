/*
 * Builds the normal-monster page of the library in lines of five slots and lets the player claim
 * gold once for every hundred kills of each monster. It follows the same flow as the boss page.
 * Initialize is a coroutine that creates lines and slots a frame at a time, fills the inherited
 * itemList keyed by monster ID, and then wires claim buttons for known slots. RefreshUI works out
 * each slot's state from kill and claimed counts, and IsExistLibMonNormalReward checks the user
 * data without needing the slots. Sizing differs from the boss page: most monsters get a flat
 * scale rather than one taken from their collider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UILibraryMonsterNormal : UILibraryMonsterTab
{
    /// <summary>
    /// Highest ID that gets a slot; any line ending above it is skipped.
    /// </summary>
    const int allowMaxID = 1050;
    /// <summary>
    /// Kills per claim: one claim for each full block of a hundred kills.
    /// </summary>
    const int rewardCount = 100;

    #region 게임내 변수

    /// <summary>
    /// Must be set before any claim. It is called with the reward and two true flags, and its
    /// result is ignored.
    /// </summary>
    public System.Func<long, bool, bool, bool> ChangeGold { private get; set; }

    #endregion

    #region 메서드

    public IEnumerator Initialize()
    {
        // 몬스터 그룹을 구한다.
        int MaxGradeID = gd.MaxNormalMonsterID;

        // 플레이어가 알고 있는 최대조우 몬스터를 검색
        int knownMaxID = this.getKnownMaxMonsterID();

        // monID is the last ID of a line, so 1005 covers 1001 to 1005. Lines run up to the one
        // ending at 1050.
        for (int monID = 1005; monID < MaxGradeID + 1; monID += 5)
        {
            if (monID > allowMaxID)
            {
                continue;
            }

            var lineObj = Instantiate(App.UIElements.LibraryMonNormalLine.gameObject);
            lineObj.transform.SetParent(this.ItemParent);
            lineObj.transform.localScale = Vector3.one;
            lineObj.transform.localPosition = Vector3.zero;
            var line = lineObj.GetComponent<UILibraryMonsterLine>();

            yield return null;

            // i counts down so slots fill left to right: i = 4 puts monID − 4 in slot 0, and i = 0
            // puts monID in slot 4.
            for (int i = 4; i > -1; i--)
            {
                var item = line.MonItem[4 -i];
                int itemMonID = monID - i;

                // The known maximum is fixed at the start of Initialize. Slots above it get no
                // monster copy, no name and no click handler.
                if (itemMonID > knownMaxID)
                {
                    item.RemainCount = 0;
                    this.itemList.Add(itemMonID, item);
                    continue;
                }
                
                // 프리팹 가져옴.
                var refMonObj = App.MonElements.GetPrefab(itemMonID).gameObject;

                // 가져온 프리팹을 복사해서 인벤토리에 넣어줌.
                var copyMonObj = Instantiate(refMonObj);
                item.MonsterObj = copyMonObj;
                copyMonObj.transform.SetParent(item.MonsterParent);

                // Horizontal nudges for specific IDs; IDs not listed sit at the origin.
                if (itemMonID == 1016)
                {
                    copyMonObj.transform.localPosition = new Vector3(-0.2f, 0, 0);
                }
                else if (itemMonID == 1017)
                {
                    copyMonObj.transform.localPosition = new Vector3(-0.075f, 0, 0);
                }
                else if (itemMonID == 1018)
                {
                    copyMonObj.transform.localPosition = new Vector3(-0.3f, 0, 0);
                }
                else if (itemMonID == 1019)
                {
                    copyMonObj.transform.localPosition = new Vector3(-0.35f, 0, 0);
                }
                else if (itemMonID == 1020)
                {
                    copyMonObj.transform.localPosition = new Vector3(0.15f, 0, 0);
                }
                else if (itemMonID == 1026)
                {
                    copyMonObj.transform.localPosition = new Vector3(-0.225f, 0, 0);
                }
                else
                {
                    copyMonObj.transform.localPosition = Vector3.zero;
                }

                // The measured size is kept only for the IDs listed below. For every other ID it
                // is replaced by 1.
                float monSize = this.getSize(copyMonObj);


                #region 크기 보정

                if (itemMonID == 1029)
                {
                    monSize *= 0.8f;
                }
                else if (itemMonID == 1041)
                {
                    monSize *= 0.85f;
                }
                else if (itemMonID == 1042)
                {
                    monSize *= 0.85f;
                }
                else if (itemMonID == 1043)
                {
                    monSize *= 1.15f;
                }
                else if (itemMonID == 1044)
                {
                    monSize *= 0.85f;
                }
                else if (itemMonID == 1045)
                {
                    monSize *= 1f;
                }
                else if (itemMonID == 1049)
                {
                    monSize *= 0.85f;
                }
                else
                {
                    monSize = 1;
                }

                #endregion

                const float prefabSize = 20;
                // Here the size multiplies the base instead of dividing it. Most IDs get 20 × 1 =
                // 20, while 1029 with a box side of 2 gets 20 × 1.6 = 32. The result multiplies
                // the parent's current scale.
                float viewSize = prefabSize * monSize;
                item.MonsterParent.localScale *= (viewSize);

                Monster copyMon = copyMonObj.GetComponent<Monster>();
                copyMon.MonsterID = itemMonID;
                copyMon.SetIconMode(false);

                // The action returned by the language subscription is kept in txtCanceler, and the
                // base class invokes it on destroy.
                Action ApplyWord = () => 
                { item.NameText.text = App.Lang.Word(itemMonID); };

                this.txtCanceler.Add(App.OnChangeLang.Subscribe((eLang lang) =>
                { ApplyWord(); }));

                item.NameText.text = App.Lang.Word(itemMonID);
                item.NameText.gameObject.SetActive(true);

                // The badge stays hidden until RefreshUI computes the count.
                item.RemainCount = 0;
                this.itemList.Add(itemMonID, item);

                yield return null;
            }

        }

        // 아이템에 대한 라이브러리 보상버튼 토글
        foreach (int k in this.itemList.Keys)
        {
            // Unknown slots are left without a handler.
            if (k > knownMaxID)
            {
                continue;
            }

            var canceler = this.itemList[k].Select.OnClickAsObservable().Subscribe(_ =>
            {
                // Records one more hundred-kill block as claimed before paying the monster's fixed
                // LibKillReward. For example, 250 kills with 100 claimed becomes 200 claimed,
                // leaving nothing open.
                up.LibMonKillRewardAcceptDic[k] += rewardCount;

                long reward = gd.MonsterDic[k].LibKillReward;
                ChangeGold(reward, true, true);
                this.RefreshUI();
                this.onGetReward.Say();
            });

            this.cancelers.Add(canceler);
        }
    }

    /// <summary>
    /// Needs a kill entry and a claimed entry for every slot ID; a missing key makes the Dictionary
    /// indexer throw.
    /// </summary>
    public void RefreshUI()
    {
        foreach (int monID in this.itemList.Keys)
        {
            // 몬스터 처치기록 없으면
            if (up.MonsterKillCountDic[monID] == 0)
            {
                this.itemList[monID].UnknownMask.SetActive(true);
                this.itemList[monID].GoldAbleObj.SetActive(false);
                this.itemList[monID].BottomText.gameObject.SetActive(false);
                this.itemList[monID].NameText.gameObject.SetActive(false);

                this.itemList[monID].Select.image.color = this.disableColor;
                this.itemList[monID].Select.enabled = false;
            }
            else
            {
                this.itemList[monID].UnknownMask.SetActive(false);
                this.itemList[monID].MonsterObj.SetActive(true);
                this.itemList[monID].BottomText.gameObject.SetActive(true);
                this.itemList[monID].NameText.gameObject.SetActive(true);

                // 대상 몬스터의 처치 몬스터 수
                long killCount = up.MonsterKillCountDic[monID];
                this.itemList[monID].KillCount = killCount;

                // 대상 일반몬스터의 보상을 획득한 레벨값
                long repeat = killCount / rewardCount * rewardCount;

                // A claimed count at or above the rounded value means no claim is open.
                if (up.LibMonKillRewardAcceptDic[monID] >= repeat)
                {
                    this.itemList[monID].RemainCount = 0;
                    this.itemList[monID].Select.image.color = this.disableColor;
                    this.itemList[monID].Select.enabled = false;
                    this.itemList[monID].GoldAbleObj.SetActive(false);
                }
                else
                {
                    this.itemList[monID].Select.image.color = this.enableColor;
                    this.itemList[monID].Select.enabled = true;

                    long goldAmount = gd.MonsterDic[monID].LibKillReward;
                    this.itemList[monID].GoldAmount.text = App.Lang.Gold(goldAmount, true);
                    this.itemList[monID].GoldAbleObj.SetActive(true);

                    // 남은 받기 횟수
                    long remainCount = (repeat - up.LibMonKillRewardAcceptDic[monID]) / rewardCount;
                    this.itemList[monID].RemainCount = remainCount;
                }
            }
        }
    }

    /// <summary>
    /// Checks every kill record with an ID up to allowMaxID, the monsters that have a slot.
    /// </summary>
    public bool IsExistLibMonNormalReward()
    {
        // 몬스터 킬횟수 딕셔너리에서 수령여부 값이 현재 값을 넘으면 보상이 있는거임.
        foreach (int monID in up.MonsterKillCountDic.Keys)
        {
            // 몬스터 타입만 필터
            if (monID > allowMaxID)
            {
                continue;
            }

            // 몬스터 처치기록 없으면 패스
            if (up.MonsterKillCountDic[monID] == 0)
            {
                continue;
            }

            // 일반몬스터 처치회수
            long killCount = up.MonsterKillCountDic[monID];

            // 이 레벨대에 해당하는 일반보상 카운트.
            long monCount = killCount / rewardCount * rewardCount;

            // 이미 받은값 이하라면 다음 루프로.
            if (up.LibMonKillRewardAcceptDic[monID] >= monCount)
            {
                continue;
            }

            // Reached only by an ID at or below allowMaxID that has kills and a claimed count
            // below its kill count rounded down to a hundred. The first such ID returns true. IDs
            // below 1001 are not filtered out here.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the largest ID up to and including 2000 with at least one kill, or 0 if there is
    /// none. Boss IDs above 2000 are ignored.
    /// </summary>
    int getKnownMaxMonsterID()
    {
        int maxID = 0;

        Dictionary<int, long> monsterKillDic = App.Instance.UserProperty.MonsterKillCountDic;

        foreach (int id in monsterKillDic.Keys)
        {
            if (id > 2000)
            {
                continue;
            }

            if (monsterKillDic[id] > 0)
            {
                if (maxID < id)
                {
                    maxID = id;
                }
            }
        }

        return maxID;
    }

    /// <summary>
    /// Uses the same measure as the boss page: circle radius, else the longer box side, else 1.
    /// Most IDs discard this value, as noted above.
    /// </summary>
    float getSize(GameObject mon)
    {
        var circleColl = mon.GetComponent<CircleCollider2D>();
        if (circleColl != null)
        {
            return circleColl.radius;
        }

        var boxColl = mon.GetComponent<BoxCollider2D>();
        if (boxColl != null)
        {
            float x1 = boxColl.size.x;
            float y1 = boxColl.size.y;
            return x1 > y1 ? x1 : y1;
        }

        return 1;
    }
    #endregion
}
