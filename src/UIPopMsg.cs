/*
 * Reuses popup message elements. ShowPopMsg pops a pooled element, or clones the template under
 * this transform, then sets its text and counts it as active. PushPopMsg hides the element and
 * returns it to the pool. Every shown element must be pushed back, or ActiveCount keeps growing.
 */
using System.Collections.Generic;
using UnityEngine;

// 떠오르는 문구(UIPopupMsgElement)의 풀
public class UIPopMsg : MonoBehaviour
{
    public UIPopupMsgElement Element;
    public int MaxActive = 30;

    Stack<UIPopupMsgElement> pool = new Stack<UIPopupMsgElement>();

    public int ActiveCount { get; private set; }

    // 너무 많이 떠 있으면 새 문구를 생략하고 끝난 문구는 페이드 없이 치운다
    public bool isBusy { get { return ActiveCount >= MaxActive; } }

    void Awake()
    {
        Element.gameObject.SetActive(false);
    }

    public UIPopupMsgElement ShowPopMsg(string text)
    {
        // The element is not activated here, because clones of the hidden template and pushed
        // elements are both inactive, so the caller must call SetActive(true) on it.
        UIPopupMsgElement element = (pool.Count > 0) ? pool.Pop() : Instantiate(Element, transform);
        element.Text.text = text;
        ActiveCount++;
        return element;
    }

    public void PushPopMsg(UIPopupMsgElement element)
    {
        element.gameObject.SetActive(false);
        pool.Push(element);
        ActiveCount--;
    }
}
