/*
 * Represents one floating text whose font size and color pass straight to Text. TextShowEvent
 * wraps the show coroutine in an observable that runs on subscription and completes after LifeTime
 * seconds. Nothing here hides or returns the element afterwards.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

// 떠오르는 문구 하나. TextShowEvent 는 LifeTime 동안 움직이고 끝나면 알린다
public class UIPopupMsgElement : MonoBehaviour
{
    public enum eMoveType
    {
        Up,
        Stop
    }

    public Text Text;

    public int FontSize { get { return Text.fontSize; } set { Text.fontSize = value; } }
    public Color FontColor { get { return Text.color; } set { Text.color = value; } }
    public float MoveSpeed { get; set; }
    public float LifeTime { get; set; }

    public IObservable<Unit> TextShowEvent(eMoveType moveType)
    {
        return Observable.FromCoroutine(() => show(moveType));
    }

    IEnumerator show(eMoveType moveType)
    {
        // Moves up only for Up. For example, LifeTime 1 with MoveSpeed 2 rises about 2 units, and
        // a LifeTime of 0 or less completes at once without moving.
        for (float t = 0f; t < LifeTime; t += Time.deltaTime)
        {
            if (moveType == eMoveType.Up)
            {
                transform.position += Vector3.up * (MoveSpeed * Time.deltaTime);
            }
            yield return null;
        }
    }
}
