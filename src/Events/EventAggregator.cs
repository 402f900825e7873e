/*
 * Caches one event object per type, creating it on first request under a lock so that concurrent
 * callers share one instance. Each new event gets the SynchronizationContext that was current when
 * the aggregator was constructed, which may be null.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GallaNix.Events;
public class EventAggregator : IEventAggregator
{
    private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
    private readonly SynchronizationContext? syncContext = SynchronizationContext.Current;

    public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
    {
        lock (events)
        {
            EventBase? eventBase;

            if (!events.TryGetValue(typeof(TEventType), out eventBase))
            {
                var newEvent = new TEventType();
                newEvent.SynchronizationContext = syncContext;
                events[typeof(TEventType)] = newEvent;
                return newEvent;
            }

            return (TEventType)eventBase;
        }
    }
}
