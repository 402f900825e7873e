/*
 * Holds one event's subscriptions in a list, and every access locks that list. Subscribing gives
 * each subscription a token built on Unsubscribe, which finds the entry by that token and removes
 * it. Publishing first asks each subscription for its execution strategy under the lock and drops
 * those that answer null. It then runs the gathered strategies in subscription order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GallaNix.Events;

/// <summary>
/// Keeps the subscriptions of one event, publishes to them and drops those whose subscriber is
/// gone.
/// </summary>
public abstract class EventBase
{
    private readonly List<IEventSubscription> subscriptions = new List<IEventSubscription>();

    /// <summary>UIThread 订阅用它把调用送回 UI 线程</summary>
    public SynchronizationContext? SynchronizationContext { get; set; }

    protected ICollection<IEventSubscription> Subscriptions => subscriptions;

    protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
    {
        if (eventSubscription == null)
        {
            throw new ArgumentNullException(nameof(eventSubscription));
        }

        // The token is set before the subscription joins the list, so Unsubscribe can match it
        // from the moment it is listed.
        eventSubscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);
        lock (Subscriptions)
        {
            Subscriptions.Add(eventSubscription);
        }

        return eventSubscription.SubscriptionToken;
    }

    protected virtual void InternalPublish(params object[] arguments)
    {
        var strategies = new List<Action<object[]>>();
        lock (Subscriptions)
        {
            // This loops over a copy, so removing a dead subscription does not break the
            // enumeration.
            foreach (IEventSubscription subscription in Subscriptions.ToList())
            {
                Action<object[]>? strategy = subscription.GetExecutionStrategy();
                if (strategy == null)
                {
                    Subscriptions.Remove(subscription);
                }
                else
                {
                    strategies.Add(strategy);
                }
            }
        }

        // Run outside the lock, so a handler may subscribe or unsubscribe.
        foreach (Action<object[]> strategy in strategies)
        {
            strategy(arguments);
        }
    }

    private void Unsubscribe(SubscriptionToken token)
    {
        lock (Subscriptions)
        {
            // Matching uses the token's Equals; an unknown or already removed token leaves the
            // list unchanged.
            IEventSubscription? subscription = Subscriptions.FirstOrDefault(s => token.Equals(s.SubscriptionToken));
            if (subscription != null)
            {
                Subscriptions.Remove(subscription);
            }
        }
    }
}
