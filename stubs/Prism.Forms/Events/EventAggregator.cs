// Stand-in of Prism.Forms, written for this app's headless host: Prism.Events (IEventAggregator, PubSubEvent, ThreadOption).
// Subscribers are held strongly, so delivery does not depend on when the collector runs.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var found))
                    _events[typeof(TEvent)] = found = new TEvent();
                return (TEvent)found;
            }
        }
    }

    public abstract class EventBase
    {
        readonly List<(Action<object> Action, ThreadOption Option)> _subscriptions = new List<(Action<object>, ThreadOption)>();

        protected void AddSubscription(Action<object> action, ThreadOption threadOption)
        {
            lock (_subscriptions)
                _subscriptions.Add((action, threadOption));
        }

        protected void PublishToAll(object payload)
        {
            (Action<object> Action, ThreadOption Option)[] subscriptions;
            lock (_subscriptions)
                subscriptions = _subscriptions.ToArray();
            foreach (var (action, option) in subscriptions)
            {
                switch (option)
                {
                    case ThreadOption.UIThread:
                        Device.BeginInvokeOnMainThread(() => action(payload));
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => action(payload));
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        /// <summary>
        /// Here Subscribe returns nothing, while Prism returns a SubscriptionToken. A subscription
        /// made here stays for good, since this stub has no Unsubscribe.
        /// </summary>
        public void Subscribe(Action action, ThreadOption threadOption = ThreadOption.PublisherThread)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            AddSubscription(_ => action(), threadOption);
        }

        public void Publish() => PublishToAll(null);
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            AddSubscription(payload => action((TPayload)payload), threadOption);
        }

        public void Publish(TPayload payload) => PublishToAll(payload);
    }
}
