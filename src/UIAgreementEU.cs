/*
 * Pressing the button stores the acceptance flag, saves preferences, tells App, and removes the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

// GDPR 동의 창 (EU 국가, 첫 실행)
public class UIAgreementEU : MonoBehaviour
{
    public Button AgreeButton;

    void Awake()
    {
        AgreeButton.onClick.AddListener(() =>
        {
            PhoneInfo.IsEUAgreementAccepted = true;
            PlayerPrefs.Save();
            App.Instance.IsAgreedEU = true;
            Destroy(gameObject);
        });
    }
}
