/*
 * PlayBossClearText shows the text and waits showTime seconds but leaves the text visible, so the
 * caller hides it later with InActiveStageClearText.
 */
using System.Collections;
using UnityEngine;

// 보스 처치 문구.
public class UIBossClear : MonoBehaviour
{
    [SerializeField] private GameObject clearText;
    [SerializeField] private float showTime = 2f;

    void Awake()
    {
        clearText.SetActive(false);
    }

    public IEnumerator PlayBossClearText()
    {
        clearText.SetActive(true);
        yield return new WaitForSeconds(showTime);
    }

    public void InActiveStageClearText()
    {
        clearText.SetActive(false);
    }
}
