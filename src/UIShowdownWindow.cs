using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 로비의 쇼다운 창: 쇼다운(시작 id 1, 11, 21 ...)을 고른다. 쇼다운이 열려 있고
// 고른 쇼다운의 쿨타임(시작 시각 + ShowdownCoolTime)이 지났을 때만 시작할 수 있다
public class UIShowdownWindow : MonoBehaviour
{
    public Button ShowdownPrevBttn;
    public Button ShowdownNextBttn;
    public Button ShowdownStartBttn;
    public Button ShowdownCloseBttn;
    public Text ShowdownText;
    public Image ShowdownIcon;

    List<int> showdownIDs;
    int index;

    public int ShowdownID { get { return showdownIDs[index]; } }

    void Awake()
    {
        ShowdownPrevBttn.onClick.AddListener(() => index = Mathf.Max(index - 1, 0));
        ShowdownNextBttn.onClick.AddListener(() => index = Mathf.Min(index + 1, showdownIDs.Count - 1));
    }

    // A showdown is offered once the boss of its x6 wave has been beaten in the stages: showdown 1
    // (boss 2001) opens with the first kill on stage 50, and boss 2010 is first met on stage 900,
    // whose first kill opens the ending.
    void OnEnable()
    {
        App app = App.Instance;
        showdownIDs = new List<int>();
        foreach (int id in app.UserProperty.ShowdownClearDateDic.Keys)
        {
            if (app.UserProperty.MonsterKillCountDic[app.GameData.ShowdownDic[id + 5].MonsterList[0]] > 0) showdownIDs.Add(id);
        }
        showdownIDs.Sort();
        index = 0;
    }

    void Update()
    {
        App app = App.Instance;
        UserProperty up = app.UserProperty;
        if (showdownIDs.Count == 0) return;
        TimeSpan remain = up.ShowdownClearDateDic[ShowdownID] + app.GameData.ShowdownCoolTime - app.CurrentTime;
        bool ready = remain <= TimeSpan.Zero;

        ShowdownStartBttn.interactable = ready && app.CurrentTime < up.CoolTimeDic[eCoolTime.ShowdownClose];
        ShowdownText.text = ready ? (index + 1).ToString() : app.Lang.TimeSecToHHMMSS((int)remain.TotalSeconds);
        ShowdownIcon.sprite = app.UIElements.GetIconShowdown(ShowdownID);
    }
}
