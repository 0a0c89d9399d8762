/*
 * Fires the named Animator trigger whenever the watched Text's string changes, subscribing in
 * Start and disposing the subscription in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class AnimTriggerWhenStateChanged : MonoBehaviour
{
  public string triggerName = "Trigger";
  public Text targetText;
  public Animator targetAnimator;
  
  private IDisposable cancler;
  
	void Start () {
    // With no Text assigned the component removes itself, leaving the handle null for OnDestroy.
    if(null == targetText) { Destroy(this); return; }
    this.cancler = targetText.ObserveEveryValueChanged(x => x.text)
      .DistinctUntilChanged()
      .Subscribe(x =>{
       targetAnimator.SetTrigger(triggerName);
      });
	}
  
  void OnDestroy() {
   if(null == cancler) { return; }
   this.cancler.Dispose();
  }
}
