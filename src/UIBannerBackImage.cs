using UnityEngine;

// 배너 광고 뒤 배경. 배너가 허용될 때만 보인다
public class UIBannerBackImage : MonoBehaviour
{
    public GameObject Back;

    void Update()
    {
        Back.SetActive(App.Instance.UserProperty.AllowADBanner);
    }
}
