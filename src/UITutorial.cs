/*
 * RunTutorial shows the first step and the next button. Each press hides the current step and
 * shows the next one. After the last step, the press hides everything and sets Tutorial to 110.
 */
using UnityEngine;
using UnityEngine.UI;

// 전투 튜토리얼: 단계 패널을 차례로 보여주고, 끝나면 UserProperty.Tutorial 을 110 으로 올린다
public class UITutorial : MonoBehaviour
{
    public Canvas Canvas;
    public GameObject[] Steps;
    public Button NextButton;

    int step;

    void Awake()
    {
        NextButton.onClick.AddListener(next);
        hideAll();
    }

    public void RunTutorial()
    {
        step = 0;
        // Steps needs at least one panel, or this index fails.
        Steps[step].SetActive(true);
        NextButton.gameObject.SetActive(true);
    }

    void next()
    {
        Steps[step].SetActive(false);
        step++;

        // With three steps, the third press brings step to 3, which ends the tutorial.
        if (step < Steps.Length)
        {
            Steps[step].SetActive(true);
            return;
        }

        hideAll();
        App.Instance.UserProperty.Tutorial = 110;
    }

    void hideAll()
    {
        foreach (GameObject go in Steps)
        {
            go.SetActive(false);
        }
        NextButton.gameObject.SetActive(false);
    }
}
