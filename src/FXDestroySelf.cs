/*
 * Play shows the effect and destroys its GameObject after duration seconds of scaled time; calling
 * it again starts another timer.
 */
using System.Collections;
using UnityEngine;

// 재생이 끝나면 스스로 파괴되는 이펙트.
public class FXDestroySelf : MonoBehaviour
{
    [SerializeField] private float duration = 1f;

    public void Play()
    {
        gameObject.SetActive(true);
        StartCoroutine(play());
    }

    IEnumerator play()
    {
        yield return new WaitForSeconds(duration);
        Destroy(gameObject);
    }
}
