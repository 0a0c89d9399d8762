using System.Collections;
using UnityEngine;

// 재생이 끝나면 OnFinishFX 를 알리고 스스로 꺼지는 이펙트. (아트 없음: 정해진 시간만 재생)
public class FXDeactiveSelf : MonoBehaviour
{
    [SerializeField] private float duration = 1f;

    private Broadcaster.MIC onFinishFXMIC = new Broadcaster.MIC();
    public Broadcaster OnFinishFX { get { return onFinishFXMIC.Broadcaster; } }

    public void Play()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        // 부모가 꺼져 있으면 코루틴을 돌릴 수 없다: 켜진 채로 다음 Play 를 기다린다.
        if (gameObject.activeInHierarchy)
            StartCoroutine(play());
    }

    public void Stop()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    IEnumerator play()
    {
        yield return new WaitForSeconds(duration);
        onFinishFXMIC.Say();
        gameObject.SetActive(false);
    }
}
