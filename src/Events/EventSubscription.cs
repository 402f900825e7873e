/*
 * Pairs an action and a filter for one payload type, each behind a delegate reference.
 * GetExecutionStrategy reads both targets once and returns null if either is gone, so EventBase
 * drops the subscription. Otherwise it returns a closure that takes the first argument as the
 * payload and calls InvokeAction when the filter passes.
 */
using System;

namespace GallaNix.Events;

/// <summary>
/// Subscription that calls the action on the publisher's thread when the filter passes.
/// </summary>
public class EventSubscription<TPayload> : IEventSubscription
{
    private readonly IDelegateReference actionReference;
    private readonly IDelegateReference filterReference;

    public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
    {
        this.actionReference = actionReference ?? throw new ArgumentNullException(nameof(actionReference));
        this.filterReference = filterReference ?? throw new ArgumentNullException(nameof(filterReference));
    }

    public Action<TPayload>? Action => (Action<TPayload>?)actionReference.Target;

    public Predicate<TPayload>? Filter => (Predicate<TPayload>?)filterReference.Target;

    public SubscriptionToken SubscriptionToken { get; set; } = null!;

    public virtual Action<object[]>? GetExecutionStrategy()
    {
        Action<TPayload>? action = Action;
        Predicate<TPayload>? filter = Filter;
        if (action == null || filter == null)
        {
            return null;
        }

        return arguments =>
        {
            // A missing, empty or null first argument gives default(TPayload), such as 0 for
            // double. An argument of another type throws InvalidCastException.
            TPayload argument = arguments != null && arguments.Length > 0 && arguments[0] != null
                ? (TPayload)arguments[0]
                : default!;
            if (filter(argument))
            {
                InvokeAction(action, argument);
            }
        };
    }

    public virtual void InvokeAction(Action<TPayload> action, TPayload argument) => action(argument);
}
