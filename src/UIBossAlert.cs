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

    public void SetBossId(int bossID)
    {
        bossName.text = App.Instance.Lang.Word(bossID);
    }

    public IEnumerator PlayAlertText()
    {
        alertText.SetActive(true);
        yield return new WaitForSeconds(zoomOutTime);
        onZoomOutMIC.Say();
        yield return new WaitForSeconds(showTime - zoomOutTime);
        alertText.SetActive(false);
    }
}
