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
        yield return Util.BounceAndFly(transform, CommonResources.CandyIconPos);
        CommonResources.AddGem(Gem);
        OnFinish(this);
    }
}
