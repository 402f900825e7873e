namespace GallaNix.Events;

/// <summary>订阅者在哪个线程上收到事件</summary>
public enum ThreadOption
{
    /// <summary>在发布者的线程上同步调用</summary>
    PublisherThread,

    /// <summary>通过聚合器创建时的 SynchronizationContext 调用</summary>
    UIThread,

    /// <summary>在线程池线程上异步调用</summary>
    BackgroundThread
}
