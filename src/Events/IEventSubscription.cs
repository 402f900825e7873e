/*
 * A subscription that EventBase tags with a token and asks, on each publish, how to run.
 */
using System;

namespace GallaNix.Events;

/// <summary>一个事件订阅</summary>
public interface IEventSubscription
{
    SubscriptionToken SubscriptionToken { get; set; }

    /// <summary>返回执行订阅的方法；订阅者已被回收时返回 null</summary>
    Action<object[]>? GetExecutionStrategy();
}
