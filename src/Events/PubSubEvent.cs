/*
 * Typed publish/subscribe event. Every Subscribe overload funnels into the four-argument one,
 * which wraps the action and filter as delegate references and picks a subscription class from the
 * ThreadOption before handing it to InternalSubscribe. Publish forwards to InternalPublish.
 * Unsubscribe and Contains search the Subscriptions list while holding its lock. UIThread
 * subscriptions post to the SynchronizationContext that EventAggregator assigned, so they need one
 * to have been present.
 */
using System;
using System.Linq;

namespace GallaNix.Events;
public class PubSubEvent<TPayload> : EventBase
{
    /// <summary>
    /// 订阅事件，通过指定的操作/处理器接收用于处理事件的消息
    /// </summary>
    /// <param name="action">要执行操作的业务处理器(代理do对象)</param>
    /// <returns>用于指定为事件订阅方法（代理）生成的令牌（可以用该令牌删除订阅）</returns>
    public SubscriptionToken Subscribe(Action<TPayload> action)
    {
        // The shorter overloads fill in PublisherThread, false for keepSubscriberReferenceAlive
        // and no filter.
        return Subscribe(action, ThreadOption.PublisherThread);
    }
    
    public virtual SubscriptionToken Subscribe(Action<TPayload> action, Predicate<TPayload> filter)
    {
        return Subscribe(action, ThreadOption.PublisherThread, false, filter);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
    {
        return Subscribe(action, threadOption, false);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
    {
        return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption,
        bool keepSubscriberReferenceAlive)
    {
        return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
    }
    
    public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption,
        bool keepSubscriberReferenceAlive,
        Predicate<TPayload>? filter)
    {
        IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
        IDelegateReference filterReference;
        if (filter != null)
        {
            // The filter gets the same keep-alive choice as the action.
            filterReference = new DelegateReference(filter, keepSubscriberReferenceAlive);
        }
        else
        {
            // Without a filter every payload passes; this predicate is created here and is always
            // passed true, whatever the caller's flag.
            filterReference = new DelegateReference(new Predicate<TPayload>(_ => true), true);
        }

        EventSubscription<TPayload> subscription;
        switch (threadOption)
        {
            case ThreadOption.PublisherThread:
                subscription = new EventSubscription<TPayload>(actionReference, filterReference);
                break;
            case ThreadOption.BackgroundThread:
                subscription = new BackgroundEventSubscription<TPayload>(actionReference, filterReference);
                break;
            case ThreadOption.UIThread:
                // The context comes from EventAggregator and is null when the aggregator was built
                // on a thread without a SynchronizationContext; subscribing with UIThread then
                // throws.
                if (SynchronizationContext == null)
                {
                    throw new InvalidOperationException("EventAggregatorNotConstructedOnUIThread");
                }

                subscription = new DispatcherEventSubscription<TPayload>(actionReference, filterReference,
                    SynchronizationContext);
                break;
            // Any value outside the three named options falls back to the plain subscription.
            default:
                subscription = new EventSubscription<TPayload>(actionReference, filterReference);
                break;
        }

        return InternalSubscribe(subscription);
    }

    /// <summary>
    /// 发布事件
    /// </summary>
    /// <param name="payload"></param>
    public virtual void Publish(TPayload payload)
    {
        InternalPublish(payload);
    }

    /// <summary>
    /// 取消订阅
    /// </summary>
    /// <param name="subscriber"></param>
    public virtual void Unsubscribe(Action<TPayload> subscriber)
    {
        lock (Subscriptions)
        {
            // Matches by delegate equality, so a new delegate for the same method and target is
            // still found. Only the first match is removed, and Cast throws if the list holds a
            // different subscription type.
            IEventSubscription? eventSubscription = Subscriptions.Cast<EventSubscription<TPayload>>()
                .FirstOrDefault(evt => evt.Action == subscriber);
            if (eventSubscription != null)
            {
                Subscriptions.Remove(eventSubscription);
            }
        }
    }

    /// <summary> 判断是否包含指定订阅方法事件 </summary>
    /// <param name="subscriber">注册订阅的方法</param>
    /// <returns></returns>
    public virtual bool Contains(Action<TPayload> subscriber)
    {
        IEventSubscription? eventSubscription;
        lock (Subscriptions)
        {
            // Same lookup as in Unsubscribe; the lock is released before the result is tested.
            eventSubscription = Subscriptions.Cast<EventSubscription<TPayload>>()
                .FirstOrDefault(evt => evt.Action == subscriber);
        }

        return eventSubscription != null;
    }
}
