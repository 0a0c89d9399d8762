using System;
using System.Collections;
using UnityEngine;

// 튀어 오른 뒤 캔디 카운터로 날아가 Gem 을 알리는 캔디. 끝나면 OnFinish(this) 로 풀에 돌아간다.
public class UICandy : MonoBehaviour
{
    public int Gem { get; set; }
    public Action<UICandy> OnFinish { get; set; }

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
            transform.position = Vector3.Lerp(from, CommonResources.CandyIconPos, t / 0.4f);
            yield return null;
        }
        CommonResources.AddGem(Gem);
        OnFinish(this);
    }
}
