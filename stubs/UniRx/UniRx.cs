// Stand-in for UniRx (Unity's Reactive Extensions): Unit, Disposable, Subscribe, the main-thread
// dispatcher, ObserveEveryValueChanged and OnClickAsObservable. Rx work is handed on to System.Reactive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public struct Unit
    {
        public static Unit Default => default;
        public override string ToString() => "()";
    }

    public static class Disposable
    {
        public static IDisposable Create(Action disposeAction) => System.Reactive.Disposables.Disposable.Create(disposeAction);
    }

    // Hidden runner of UniRx's coroutines on the stand-in's frame loop; made again after StandIn.Reset.
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;

        internal static Coroutine StartRoutine(IEnumerator routine)
        {
            if (instance == null)
            {
                var go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MainThreadDispatcher>();
            }
            return instance.StartCoroutine(routine);
        }
    }

    public static class ObservableExtensions
    {
        // One method for every UniRx overload. Its optional parameters make System.Reactive's
        // System.ObservableExtensions.Subscribe win overload resolution wherever `using System;` brings
        // it in too (no CS0121); files with only `using UniRx;` get this one.
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext = null, Action<Exception> onError = null, Action onCompleted = null)
        {
            return System.ObservableExtensions.Subscribe(source, onNext ?? (_ => { }), onError ?? (e => ExceptionDispatchInfo.Throw(e)), onCompleted ?? (() => { }));
        }
    }

    public static class ObserveExtensions
    {
        // Sends the value at once, then checks it once per frame and sends it when it changed;
        // completes when the source is a destroyed UnityEngine.Object.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class
        {
            return Observable.OnFrames<TProperty>(o => watch(source, propertySelector, o), true);
        }

        static IEnumerator watch<TSource, TProperty>(TSource source, Func<TSource, TProperty> selector, IObserver<TProperty> o)
        {
            var value = selector(source);
            o.OnNext(value);
            while (true)
            {
                yield return null;
                if (source is UnityEngine.Object u && u == null)
                {
                    o.OnCompleted();
                    yield break;
                }
                var next = selector(source);
                if (!EqualityComparer<TProperty>.Default.Equals(value, next)) o.OnNext(value = next);
            }
        }
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return Observable.Create<Unit>(o =>
            {
                UnityAction call = () => o.OnNext(Unit.Default);
                button.onClick.AddListener(call);
                return Disposable.Create(() => button.onClick.RemoveListener(call));
            });
        }
    }
}
