/*
 * Shows the alert text and the boss name for showTime seconds and raises OnZoomOut zoomOutTime
 * seconds in. Call SetBossId before running PlayAlertText as a coroutine so that the name is
 * already filled in.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// 보스 경고 문구. 보여 주는 도중 OnZoomOut 을 알린다.
public class UIBossAlert : MonoBehaviour
{
    [SerializeField] private GameObject alertText;
    [SerializeField] private Text bossName;
    [SerializeField] private float zoomOutTime = 2f;
    [SerializeField] private float showTime = 3f;

    private Broadcaster.MIC onZoomOutMIC = new Broadcaster.MIC();
    public Broadcaster OnZoomOut { get { return onZoomOutMIC.Broadcaster; } }

    // 문구와 이름은 경고 동안만 보인다
    void Awake()
    {
        alertText.SetActive(false);
        bossName.gameObject.SetActive(false);
    }

    public void SetBossId(int bossID)
    {
        // The boss id doubles as the word id given to Lang.Word.
        bossName.text = App.Instance.Lang.Word(bossID);
    }

    public IEnumerator PlayAlertText()
    {
        alertText.SetActive(true);
        bossName.gameObject.SetActive(true);
        yield return new WaitForSeconds(zoomOutTime);
        onZoomOutMIC.Say();
        // Waits for the rest of showTime, so with the defaults the event fires at 2 s and the text
        // hides at 3 s.
        yield return new WaitForSeconds(showTime - zoomOutTime);
        alertText.SetActive(false);
        bossName.gameObject.SetActive(false);
    }
}
