/*
 * A parameterless event hub in which subscribing returns an Action that removes the listener. Only
 * the nested MIC can raise the event. Say walks a snapshot of the list, so a listener may
 * unsubscribe during a broadcast, which is exactly what the SubscribeOnce wrapper does before
 * running its listener.
 */
using System;
using System.Collections.Generic;

// 이벤트 허브: Subscribe/SubscribeOnce 는 구독 해제 Action 을 돌려준다. 방송은 MIC 만 한다.
public class Broadcaster
{
    private List<Action> listeners = new List<Action>();

    public Action Subscribe(Action listener)
    {
        listeners.Add(listener);
        return () => listeners.Remove(listener);
    }

    public Action SubscribeOnce(Action listener)
    {
        Action cancel = null;
        Action once = () =>
        {
            cancel();
            listener();
        };
        cancel = Subscribe(once);
        return cancel;
    }

    public class MIC
    {
        public Broadcaster Broadcaster { get; private set; }

        public MIC()
        {
            Broadcaster = new Broadcaster();
        }

        public void Say()
        {
            foreach (var listener in Broadcaster.listeners.ToArray())
            {
                listener();
            }
        }
    }
}
