/*
 * Gives out event instances by type; each must be a parameterless EventBase subclass.
 */
namespace GallaNix.Events;

/// <summary>按事件类型取得唯一的事件实例</summary>
public interface IEventAggregator
{
    TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
}
