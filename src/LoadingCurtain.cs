/*
 * Setting Process moves the slider and shows the curtain only while the value is below 1. The
 * completion callback is cleared before it runs, so it fires once, and the handler may install a
 * new one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// 로딩 화면. Process 가 1 에 이르면 걷히고 OnLoadFXComplete 를 한 번 부른다
public class LoadingCurtain : MonoBehaviour
{
    public Slider ProgressBar;

    public Action OnLoadFXComplete { get; set; }

    float process;
    public float Process
    {
        get { return process; }
        set
        {
            process = value;
            ProgressBar.value = value;
            gameObject.SetActive(process < 1f);

            if (process >= 1f && OnLoadFXComplete != null)
            {
                Action complete = OnLoadFXComplete;
                OnLoadFXComplete = null;
                complete();
            }
        }
    }
}
