using System;
using System.Reflection;

namespace GallaNix.Events;

/// <summary>
/// Holds a delegate strongly when keepReferenceAlive, else holds its target weakly so that the
/// subscriber can be collected; Target is then null.
/// </summary>
public class DelegateReference : IDelegateReference
{
    private readonly Delegate? strongDelegate;
    private readonly WeakReference? weakTarget;
    private readonly MethodInfo? method;
    private readonly Type? delegateType;

    public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
    {
        if (@delegate == null)
        {
            throw new ArgumentNullException(nameof(@delegate));
        }

        // A static method has no target to lose, so it is held as it is.
        if (keepReferenceAlive || @delegate.Target == null)
        {
            strongDelegate = @delegate;
        }
        else
        {
            weakTarget = new WeakReference(@delegate.Target);
            method = @delegate.Method;
            delegateType = @delegate.GetType();
        }
    }

    public Delegate? Target
    {
        get
        {
            if (strongDelegate != null)
            {
                return strongDelegate;
            }

            object? target = weakTarget!.Target;
            return target == null ? null : Delegate.CreateDelegate(delegateType!, target, method!);
        }
    }
}
