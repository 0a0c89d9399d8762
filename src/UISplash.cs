/*
 * Shows a message for ShowTime seconds of real time, so a paused time scale does not hold it on
 * screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// 잠시 떠 있다 사라지는 안내 문구
public class UISplash : MonoBehaviour
{
    public Text Message;
    public float ShowTime = 2f;

    Coroutine hiding;

    public bool IsActive { get { return Message.gameObject.activeSelf; } }

    void Awake()
    {
        Message.gameObject.SetActive(false);
    }

    public void ShowSplash(string text)
    {
        Message.text = text;
        Message.gameObject.SetActive(true);

        // Stopping the earlier hide restarts the timer; otherwise that hide would clear this new
        // message too early.
        if (hiding != null) StopCoroutine(hiding);
        hiding = StartCoroutine(hide());
    }

    IEnumerator hide()
    {
        yield return new WaitForSecondsRealtime(ShowTime);
        Message.gameObject.SetActive(false);
        hiding = null;
    }
}
