/*
 * Subscription variant that hands each action call to the thread pool through Task.Run, so
 * publishing does not wait for the handler to run.
 */
using System;
using System.Threading.Tasks;

namespace GallaNix.Events;
public class BackgroundEventSubscription<TPayload> : EventSubscription<TPayload>
{
    public BackgroundEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
        : base(actionReference, filterReference)
    {
    }

    public override void InvokeAction(Action<TPayload> action, TPayload argument) => Task.Run(() => action(argument));
}
