using System;

namespace GallaNix.Events;

/// <summary>对委托的引用，委托的目标被回收后 Target 为 null</summary>
public interface IDelegateReference
{
    Delegate? Target { get; }
}
