/*
 * Awake hooks the step buttons, and OnEnable resets the choice each time the window is shown.
 * Every change passes through select, which clamps the stage and redraws the text.
 */
using UnityEngine;
using UnityEngine.UI;

// 로비의 스테이지 선택 창: 1 ~ MaxClearedStage 에서 시작 스테이지를 고른다 (열 때 최고 기록)
public class StageSelector : MonoBehaviour
{
    public Button StagePrevBttn;
    public Button StageNextBttn;
    public Button StageStartBttn;
    public Button StageCloseBttn;
    public Text StageText;

    public int Stage { get; private set; }

    void Awake()
    {
        StagePrevBttn.onClick.AddListener(() => select(Stage - 1));
        StageNextBttn.onClick.AddListener(() => select(Stage + 1));
    }

    void OnEnable()
    {
        select(App.Instance.UserProperty.MaxClearedStage);
    }

    void select(int stage)
    {
        // For example, with MaxClearedStage 5, Next at 5 stays 5 and Prev at 1 stays 1.
        Stage = Mathf.Clamp(stage, 1, App.Instance.UserProperty.MaxClearedStage);
        StageText.text = Stage.ToString();
    }
}
