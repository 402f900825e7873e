/*
 * Subscription variant that posts each action call to a SynchronizationContext supplied at
 * construction, so the handler runs there asynchronously instead of on the publishing thread.
 */
using System;
using System.Threading;

namespace GallaNix.Events;
public class DispatcherEventSubscription<TPayload> : EventSubscription<TPayload>
{
    private readonly SynchronizationContext syncContext;

    public DispatcherEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference,
        SynchronizationContext context)
        : base(actionReference, filterReference)
    {
        syncContext = context;
    }

    public override void InvokeAction(Action<TPayload> action, TPayload argument)
    {
        // Post carries the payload as object and the lambda casts it back; the publisher returns
        // without waiting.
        syncContext.Post(o => action((TPayload) o!), argument);
    }
}
