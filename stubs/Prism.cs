// Stand-in for the app framework (Prism.Events part), written from the project's calls: an event
// aggregator holding one event object per type; subscribers are called on the publishing thread,
// since there is no UI thread here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var e))
                {
                    e = new TEventType();
                    _events[typeof(TEventType)] = e;
                }
                return (TEventType)e;
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        private readonly List<Action> _subscribers = new List<Action>();

        public SubscriptionToken Subscribe(Action action)
        {
            // Prism holds subscribers by weak reference by default; this stub keeps each action
            // alive until Unsubscribe is called.
            lock (_subscribers) _subscribers.Add(action);
            return new SubscriptionToken();
        }

        public void Unsubscribe(Action subscriber)
        {
            lock (_subscribers) _subscribers.Remove(subscriber);
        }

        public void Publish()
        {
            Action[] subscribers;
            lock (_subscribers) subscribers = _subscribers.ToArray();
            foreach (var s in subscribers) s();
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        /// <summary>
        /// threadOption is ignored here, unlike Prism, which dispatches UIThread and
        /// BackgroundThread subscribers away from the publishing thread.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread)
        {
            lock (_subscribers) _subscribers.Add(action);
            return new SubscriptionToken();
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscribers) _subscribers.Remove(subscriber);
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] subscribers;
            lock (_subscribers) subscribers = _subscribers.ToArray();
            foreach (var s in subscribers) s(payload);
        }
    }
}
