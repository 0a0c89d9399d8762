/*
 * Over duration seconds the two pieces slide linearly from their start points to the center, then
 * the whole effect object is destroyed. Clamp01 makes the final frame land exactly on the center.
 */
using System.Collections;
using UnityEngine;

// 자동 합성 이펙트: 양쪽 조각이 가운데로 모인 뒤 스스로 파괴된다.
public class FXLobbyAutoComposite : MonoBehaviour
{
    [SerializeField] private GameObject left;
    [SerializeField] private GameObject right;
    [SerializeField] private float duration = 0.5f;

    public void Play(Vector2 leftPos, Vector2 rightPos, Vector3 centerPos)
    {
        StartCoroutine(play(leftPos, rightPos, centerPos));
    }

    IEnumerator play(Vector2 leftPos, Vector2 rightPos, Vector3 centerPos)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            var t = Mathf.Clamp01(elapsed / duration);
            // The Vector2 starts convert with z 0, so each piece also moves toward the center's z.
            left.transform.position = Vector3.Lerp(leftPos, centerPos, t);
            right.transform.position = Vector3.Lerp(rightPos, centerPos, t);
            yield return null;
        }
        Destroy(gameObject);
    }
}
