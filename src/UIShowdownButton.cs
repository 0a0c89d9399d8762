using System;
using UnityEngine;
using UnityEngine.UI;

// 로비의 쇼다운 버튼: 쇼다운이 열려 있는 동안(CoolTimeDic[ShowdownClose] 까지)만 보이고 남은 시간을 보인다
public class UIShowdownButton : MonoBehaviour
{
    public Button ShowdownBttn;
    public Text RemainTimeText;

    void Update()
    {
        App app = App.Instance;
        TimeSpan remain = app.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] - app.CurrentTime;
        bool open = remain > TimeSpan.Zero;

        ShowdownBttn.gameObject.SetActive(open);
        RemainTimeText.gameObject.SetActive(open);
        if (open) RemainTimeText.text = app.Lang.TimeSecToHHMMSS((int)remain.TotalSeconds);
    }
}
