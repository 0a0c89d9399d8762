/*
 * Builds the boss page of the monster library, two slots per line, and lets the player claim gold
 * once for every ten kills of each boss. Initialize runs as a coroutine, waiting a frame after
 * each line and each slot it fills. It records every slot in the inherited itemList, keyed by
 * monster ID, and then wires each known slot's button to the claim handler. RefreshUI reads kill
 * counts and claimed counts from the user data to set each slot's mask, texts and button, and it
 * runs again after every claim. IsExistLibMonBossReward answers from the user data alone, so it
 * does not need the slots to exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UILibraryMonsterBoss : UILibraryMonsterTab
{
    /// <summary>
    /// Highest boss ID that gets a slot. A line whose first ID is above it is skipped even when the
    /// game data goes higher.
    /// </summary>
    const int allowMaxID = 2010;
    /// <summary>
    /// Kills per claim: one claim is allowed for each full block of ten kills.
    /// </summary>
    const int rewardRepeat = 10;

    #region 게임내 변수

    /// <summary>
    /// Must be set by the owner before any claim. The claim handler calls it with the reward and
    /// two true flags and ignores its result.
    /// </summary>
    public System.Func<long, bool, bool, bool> ChangeGold { private get; set; }

    #endregion

    #region 메서드

    public IEnumerator Initialize()
    {
        // 몬스터 그룹을 구한다.
        int maxMonsterID = gd.MaxBossMonsterID;

        // 플레이어가 알고 있는 최대조우 몬스터를 검색
        int knownMaxID = this.getKnownMaxMonsterID();

        // Each line holds two IDs, monID and monID + 1, so lines start at 2001, 2003 and so on,
        // and the line starting at 2009 ends at 2010.
        for (int monID = 2001; monID < maxMonsterID + 1; monID += 2)
        {
            if (monID > allowMaxID)
            {
                continue;
            }

            // Each line is copied from a shared template and placed under ItemParent, with its
            // local scale and position reset.
            var lineObj = Instantiate(App.UIElements.LibraryMonBossLine.gameObject);
            lineObj.transform.SetParent(this.ItemParent);
            lineObj.transform.localScale = Vector3.one;
            lineObj.transform.localPosition = Vector3.zero;
            var line = lineObj.GetComponent<UILibraryMonsterLine>();

            // Waits one frame so the work of building the page is spread over several frames.
            yield return null;

            for (int i = 0; i < 2; i++)
            {
                var item = line.MonItem[i];
                int itemMonID = monID + i;

                // knownMaxID is read only once, at the start. A slot above it keeps the empty
                // look, with no monster copy, no name and no click handler.
                if (itemMonID > knownMaxID)
                {
                    item.RemainCount = 0;
                    this.itemList.Add(itemMonID, item);
                    continue;
                }
                
                // 프리팹 가져옴.
                var refMonObj = App.MonElements.GetBossPrefab(itemMonID).gameObject;

                // 가져온 프리팹을 복사해서 인벤토리에 넣어줌.
                var copyMonObj = Instantiate(refMonObj);
                item.MonsterObj = copyMonObj;
                copyMonObj.transform.SetParent(item.MonsterParent);

                // Vertical offsets for specific IDs. 2001 stays at zero, and every ID not listed
                // moves down by 0.4.
                Vector3 uiPos = Vector3.zero;

                if (itemMonID == 2001)
                {
                    copyMonObj.transform.localPosition = uiPos;
                }
                else if (itemMonID == 2003)
                {
                    uiPos.y -= 1.9f;
                    copyMonObj.transform.localPosition = uiPos;
                }
                else if (itemMonID == 2006)
                {
                    uiPos.y -= 1.95f;
                    copyMonObj.transform.localPosition = uiPos;
                }
                else if (itemMonID == 2009)
                {
                    uiPos.y -= 3.6f;
                    copyMonObj.transform.localPosition = uiPos;
                }
                else
                {
                    uiPos.y -= 0.4f;
                    copyMonObj.transform.localPosition = uiPos;
                }

                // The size is measured from the copy's collider. A few IDs then get a hand-set
                // factor before the size divides the fixed target.
                float monSize = this.getSize(copyMonObj);

                #region 크기 보정

                if (itemMonID == 2001)
                {
                    monSize *= 0.6f;
                }
                else if (itemMonID == 2006)
                {
                    monSize *= 2.2f;
                }
                else if (itemMonID == 2010)
                {
                    monSize *= 1.3f;
                }

                #endregion

                const float prefabSize = 17;
                // A larger measured size gives a smaller scale. For example, a circle radius of 2
                // on 2001 gives 2 × 0.6 = 1.2, so the factor is 17 / 1.2 ≈ 14.2. The factor
                // multiplies the parent's existing scale rather than replacing it.
                float viewSize = prefabSize / monSize;
                item.MonsterParent.localScale *= viewSize;

                var copyMon = copyMonObj.GetComponent<Monster>();
                copyMon.MonsterID = itemMonID;
                copyMon.SetIconMode(false);

                // Keeps the name current when the language changes. The action returned by the
                // subscription goes into txtCanceler, and the base class invokes it on destroy.
                Action applyWord = () => 
                { item.NameText.text = App.Lang.Word(itemMonID); };

                this.txtCanceler.Add(App.OnChangeLang.Subscribe((eLang lang) =>
                { applyWord(); }));

                item.NameText.text = App.Lang.Word(itemMonID);
                item.NameText.gameObject.SetActive(true);

                // Starts with the remaining-claims badge hidden; RefreshUI sets the real count
                // later.
                item.RemainCount = 0;
                this.itemList.Add(itemMonID, item);

                yield return null;
            }

        }

        // 아이템에 대한 라이브러리 보상버튼 토글
        foreach (int k in this.itemList.Keys)
        {
            // Slots above the known maximum get no handler, so their buttons do nothing.
            if (k > knownMaxID)
            {
                continue;
            }

            var canceler = this.itemList[k].Select.OnClickAsObservable().Subscribe(_ =>
            {
                // Marks one more block of ten as claimed before paying. For example, 37 kills with
                // 10 claimed becomes 20 claimed, which leaves one claim. The gold paid is the
                // monster's fixed LibKillReward, whichever block is being claimed.
                up.LibMonKillRewardAcceptDic[k] += rewardRepeat;

                long reward = gd.MonsterDic[k].LibKillReward;
                ChangeGold(reward, true, true);
                this.RefreshUI();
                this.onGetReward.Say();
            });

            this.cancelers.Add(canceler);
        }
    }

    /// <summary>
    /// Reads the kill and claimed records for every slot ID, so both user dictionaries need an
    /// entry for each slot. The Dictionary indexer throws on a missing key.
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

                // 대상 보스몬스터의 보상을 획득한 레벨값
                long repeat = killCount / rewardRepeat * rewardRepeat;

                // Nothing is left to claim once the claimed count reaches that multiple. Passing 0
                // hides the badge.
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
                    long remainCount = (repeat - up.LibMonKillRewardAcceptDic[monID]) / rewardRepeat;
                    this.itemList[monID].RemainCount = remainCount;
                }
            }
        }
    }

    /// <summary>
    /// Returns true at the first ID from 2000 to 3000 with kills whose claimed count is below its
    /// kill count rounded down to ten. This check does not stop at allowMaxID.
    /// </summary>
    public bool IsExistLibMonBossReward()
    {
        // 몬스터 킬횟수 딕셔너리에서 수령여부 값이 현재 값을 넘으면 보상이 있는거임.
        foreach (int monID in up.MonsterKillCountDic.Keys)
        {
            // 몬스터 타입만 필터
            if (monID < 2000 || monID > 3000)
            {
                continue;
            }

            // 몬스터 처치기록 없으면 패스
            if (up.MonsterKillCountDic[monID] == 0)
            {
                continue;
            }

            // 보스몬스터 처치회수
            long killCount = up.MonsterKillCountDic[monID];

            // 이 레벨대에 해당하는 보스보상 카운트.
            long monCount = killCount / rewardRepeat * rewardRepeat;

            // 이미 받은값 이하라면 다음 루프로.
            if (up.LibMonKillRewardAcceptDic[monID] >= monCount)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the largest ID from 2000 to 3000 with at least one kill. With no such ID it returns
    /// 0, so every slot is treated as unknown.
    /// </summary>
    int getKnownMaxMonsterID()
    {
        int maxID = 0;

        Dictionary<int, long> monsterKillDic = App.Instance.UserProperty.MonsterKillCountDic;

        foreach (int id in monsterKillDic.Keys)
        {
            if (id < 2000)
            {
                continue;
            }

            if (id > 3000)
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
    /// Uses the circle collider's radius if there is one, otherwise the longer side of the box
    /// collider, otherwise 1. The fallback of 1 means a copy with no collider never gives a zero
    /// divisor.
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
