// Stand-in for UniRx.Triggers: UpdateAsObservable through a trigger component that sends Unit on
// each Update of its GameObject and completes when the object is destroyed.
using System;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        Subject<Unit> update;

        void Update() => update?.OnNext(Unit.Default);
        void OnDestroy() => update?.OnCompleted();

        public IObservable<Unit> UpdateAsObservable() => update ??= new Subject<Unit>();
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component) => component.gameObject.UpdateAsObservable();

        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
        {
            var trigger = gameObject.GetComponent<ObservableUpdateTrigger>();
            if (trigger == null) trigger = gameObject.AddComponent<ObservableUpdateTrigger>();
            return trigger.UpdateAsObservable();
        }
    }
}
