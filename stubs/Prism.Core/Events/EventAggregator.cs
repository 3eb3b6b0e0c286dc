// Stands in for Prism.Events: IEventAggregator and PubSubEvent / PubSubEvent<T>. Handlers run on the publisher's
// thread, in the order they subscribed.
namespace Prism.Events;

public interface IEventAggregator
{
    TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
}

public class EventAggregator : IEventAggregator
{
    private readonly Dictionary<Type, EventBase> _events = new();

    public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
    {
        lock (_events)
        {
            if (!_events.TryGetValue(typeof(TEventType), out var e))
                _events[typeof(TEventType)] = e = new TEventType();
            return (TEventType)e;
        }
    }
}

public abstract class EventBase
{
    /// <summary>
    /// Subscribers are held strongly here, so they stay alive until they unsubscribe, while Prism
    /// holds them weakly by default.
    /// </summary>
    private readonly List<Delegate> _subscribers = new();

    protected void Add(Delegate handler)
    {
        lock (_subscribers) _subscribers.Add(handler);
    }

    protected void Remove(Delegate handler)
    {
        lock (_subscribers) _subscribers.Remove(handler);
    }

    protected bool Has(Delegate handler)
    {
        lock (_subscribers) return _subscribers.Contains(handler);
    }

    protected Delegate[] Subscribers()
    {
        lock (_subscribers) return _subscribers.ToArray();
    }
}

public class PubSubEvent : EventBase
{
    public void Subscribe(Action action) => Add(action);

    public void Unsubscribe(Action subscriber) => Remove(subscriber);

    public bool Contains(Action subscriber) => Has(subscriber);

    public void Publish()
    {
        foreach (Action subscriber in Subscribers())
            subscriber();
    }
}

public class PubSubEvent<TPayload> : EventBase
{
    public void Subscribe(Action<TPayload> action) => Add(action);

    public void Unsubscribe(Action<TPayload> subscriber) => Remove(subscriber);

    public bool Contains(Action<TPayload> subscriber) => Has(subscriber);

    public void Publish(TPayload payload)
    {
        foreach (Action<TPayload> subscriber in Subscribers())
            subscriber(payload);
    }
}
