using UnityEngine;
using UnityEngine.UI;

// 개인정보/푸시 수신 동의 창 (한국어 기기, 첫 실행)
public class UIAgreementKR : MonoBehaviour
{
    public Button AgreeButton;

    void Awake()
    {
        AgreeButton.onClick.AddListener(() =>
        {
            PhoneInfo.IsKRAgreementAccepted = true;
            PlayerPrefs.Save();
            App.Instance.IsAgreedKR = true;
            Destroy(gameObject);
        });
    }
}
