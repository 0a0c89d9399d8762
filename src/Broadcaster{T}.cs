/*
 * The same hub as Broadcaster, except that Say hands one value of T to every listener; it keeps
 * the snapshot loop and the removal Actions but has no SubscribeOnce.
 */
using System;
using System.Collections.Generic;

// 값을 싣는 Broadcaster.
public class Broadcaster<T>
{
    private List<Action<T>> listeners = new List<Action<T>>();

    public Action Subscribe(Action<T> listener)
    {
        listeners.Add(listener);
        return () => listeners.Remove(listener);
    }

    public class MIC
    {
        public Broadcaster<T> Broadcaster { get; private set; }

        public MIC()
        {
            Broadcaster = new Broadcaster<T>();
        }

        public void Say(T value)
        {
            foreach (var listener in Broadcaster.listeners.ToArray())
            {
                listener(value);
            }
        }
    }
}
