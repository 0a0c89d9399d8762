using System;
using System.Collections;
using UnityEngine;

// 튀어 오른 뒤 골드 카운터로 날아가 Gold 를 알리는 동전. 끝나면 OnFinish(this) 로 풀에 돌아간다.
public class UIGoldCoin : MonoBehaviour
{
    public long Gold { get; set; }
    public Action<UIGoldCoin> OnFinish { get; set; }

    public void StartBounce()
    {
        StartCoroutine(bounce());
    }

    IEnumerator bounce()
    {
        var velocity = new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), UnityEngine.Random.Range(2f, 4f), 0f);
        var floorY = transform.position.y - 0.3f;
        for (float t = 0f; t < 0.6f; t += Time.deltaTime)
        {
            velocity.y -= 12f * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            if (transform.position.y < floorY && velocity.y < 0f) velocity.y *= -0.5f;
            yield return null;
        }
        var from = transform.position;
        for (float t = 0f; t < 0.4f; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(from, CommonResources.GoldIconPos, t / 0.4f);
            yield return null;
        }
        CommonResources.AddGold(Gold);
        OnFinish(this);
    }
}
