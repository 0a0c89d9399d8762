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
        yield return Util.BounceAndFly(transform, CommonResources.GoldIconPos);
        CommonResources.AddGold(Gold);
        OnFinish(this);
    }
}
