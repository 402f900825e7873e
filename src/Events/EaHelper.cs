/*
 * Static facade over one shared aggregator. The type argument T selects a PubSubEvent keyed by
 * TEventArgs<T>, so publishers and subscribers using the same T meet on the same event.
 */
using System;

namespace GallaNix.Events;

public class EaHelper
{
    private static readonly IEventAggregator eventAggregator = new EventAggregator();
    
    /// <summary>发布消息</summary>
    public static void Publish<T>(TEventArgs<T> args) { eventAggregator.GetEvent<PubSubEvent<TEventArgs<T>>>().Publish(args); }

    /// <summary>订阅消息（保持对订阅者的强引用，捕获局部变量的 lambda 不会被回收）</summary>
    public static void Subscribe<T>(Action<TEventArgs<T>> action) { eventAggregator.GetEvent<PubSubEvent<TEventArgs<T>>>().Subscribe(action, true); }
}
