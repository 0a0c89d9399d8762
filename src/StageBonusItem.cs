/*
 * Initialize places the item on the fence's top edge, and Update drops it at stage speed times
 * MoveSpeedRatio, carrying the effect along. After IsInBoundSize reports a touch, OnPickedBox runs
 * the callback and returns an observable that completes when the effect object is gone.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

// 스테이지를 따라 내려오는 보너스 상자. 집으면 효과를 실행하고 아이템 이펙트를 재생한다.
public class StageBonusItem : MonoBehaviour
{
    [SerializeField] private float boundSize = 0.7f;

    FXDestroySelf fx;
    Action onPicked;

    public bool IsEnable { get; set; }
    public float MoveSpeedRatio { get; set; }

    public void Initialize(FXDestroySelf fx, Action onPicked, eStageBonus type)
    {
        this.fx = fx;
        this.onPicked = onPicked;
        // 울타리 위쪽 가장자리에서 출발한다.
        var fence = CommonResources.PlayFence;
        // x is the random point scaled by 0.8 toward zero, so a fence x from -5 to 5 gives -4 to
        // 4.
        transform.position = new Vector3(UnityEngine.Random.Range(fence.x, fence.y) * 0.8f, fence.w, 0f);
    }

    void Update()
    {
        transform.position += Vector3.down * CommonResources.StageSpeed * MoveSpeedRatio * Time.deltaTime;
        if (fx != null) fx.transform.position = transform.position;
    }

    public bool IsInBoundSize(Vector3 pos)
    {
        pos.z = transform.position.z;
        return (transform.position - pos).magnitude <= boundSize;
    }

    // 효과를 실행하고, 아이템 이펙트가 끝나면(스스로 파괴되면) 한 번 알린다.
    public IObservable<Unit> OnPickedBox()
    {
        onPicked();
        fx.Play();
        gameObject.SetActive(false);
        return Observable.FromCoroutine(waitFX);
    }

    IEnumerator waitFX()
    {
        while (fx != null) yield return null;
    }
}
