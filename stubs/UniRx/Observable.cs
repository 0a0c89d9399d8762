// Stand-in for UniRx's Observable: the Unity-side sources run on the stand-in's frame loop (through
// MainThreadDispatcher); the operators hand on to System.Reactive.
using System;
using System.Collections;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);

        // Sends the frame count once per frame, from the next frame on.
        public static IObservable<long> EveryUpdate() => OnFrames<long>(count, true);

        // Runs the coroutine as Unity would (yield instructions honoured); sends Unit at its end, then completes.
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) => OnFrames<Unit>(o => publish(coroutine(), o), false);

        // Micro-coroutine: one step per frame whatever is yielded (only `yield return null` is
        // honoured; WaitForSeconds or nested IEnumerators count as one frame, as in UniRx).
        public static IObservable<Unit> FromMicroCoroutine(Func<IEnumerator> coroutine) => OnFrames<Unit>(o => publish(coroutine(), o), true);

        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<T> Repeat<T>(this IObservable<T> source) => Rx.Repeat(source);
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);
        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) => Rx.Do(source, _ => { }, onCompleted);

        // Waits in scaled game time on the frame loop, then subscribes.
        public static IObservable<T> DelaySubscription<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.SelectMany(FromCoroutine(() => wait((float)dueTime.TotalSeconds)), _ => source);
        }

        // Each subscription runs body(observer) as a coroutine until it ends or the subscription is disposed.
        internal static IObservable<T> OnFrames<T>(Func<IObserver<T>, IEnumerator> body, bool micro)
        {
            return Rx.Create<T>(o =>
            {
                var cancel = new BooleanDisposable();
                MainThreadDispatcher.StartRoutine(run(body(o), cancel, micro));
                return cancel;
            });
        }

        static IEnumerator run(IEnumerator e, BooleanDisposable cancel, bool micro)
        {
            while (!cancel.IsDisposed && e.MoveNext()) yield return micro ? null : e.Current;
        }

        static IEnumerator publish(IEnumerator e, IObserver<Unit> o)
        {
            while (e.MoveNext()) yield return e.Current;
            o.OnNext(Unit.Default);
            o.OnCompleted();
        }

        static IEnumerator count(IObserver<long> o)
        {
            for (long i = 0; ; i++)
            {
                yield return null;
                o.OnNext(i);
            }
        }

        static IEnumerator wait(float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }
    }
}
