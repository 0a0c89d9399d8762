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
        showdownIDs = new List<int>(App.Instance.UserProperty.ShowdownClearDateDic.Keys);
        showdownIDs.Sort();

        ShowdownPrevBttn.onClick.AddListener(() => index = Mathf.Max(index - 1, 0));
        ShowdownNextBttn.onClick.AddListener(() => index = Mathf.Min(index + 1, showdownIDs.Count - 1));
    }

    void Update()
    {
        App app = App.Instance;
        UserProperty up = app.UserProperty;
        TimeSpan remain = up.ShowdownClearDateDic[ShowdownID] + app.GameData.ShowdownCoolTime - app.CurrentTime;
        bool ready = remain <= TimeSpan.Zero;

        ShowdownStartBttn.interactable = ready && app.CurrentTime < up.CoolTimeDic[eCoolTime.ShowdownClose];
        ShowdownText.text = ready ? (index + 1).ToString() : app.Lang.TimeSecToHHMMSS((int)remain.TotalSeconds);
        ShowdownIcon.sprite = app.UIElements.GetIconShowdown(ShowdownID);
    }
}
