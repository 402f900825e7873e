/*
 * Tests the publish-subscribe layer in GallaNix.Events: the static EaHelper, and PubSubEvent taken
 * from an EventAggregator, with filters, unsubscribing, tokens, thread options and weak or
 * kept-alive references. Collections are forced twice around the finalizers so that only objects
 * something still references survive before publishing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GallaNix.Events;
using Xunit;

namespace GallaNix.Tests
{
    public class EventsTests
    {
        private class Payload { public int Value; }

        /// <summary>
        /// Counts posts and runs each callback at once on the calling thread, so a UIThread handler
        /// has finished when Publish returns.
        /// </summary>
        private class RecordingContext : SynchronizationContext
        {
            public int Posts;
            public override void Post(SendOrPostCallback d, object state)
            {
                Posts++;
                d(state);
            }
        }

        private class Subscriber
        {
            /// <summary>
            /// Static so calls can still be counted once the subscribing instance is unreachable.
            /// </summary>
            public static int Calls;
            public void Handle(Payload p) => Calls++;
        }

        /// <summary>
        /// NoInlining keeps the delegate out of the test method's frame, so after this returns the
        /// helper is its only holder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SubscribeInto(List<string> seen)
        {
            EaHelper.Subscribe<int>(a => seen.Add(a.ParaName));
        }

        [Fact]
        public void EaHelperPublishReachesSubscriber()
        {
            TEventArgs<string> received = null;
            EaHelper.Subscribe<string>(a => received = a);
            var sent = new TEventArgs<string>(this, "Voltage", "12.5", MessageLevel.Warning, 2);
            EaHelper.Publish(sent);
            Assert.Same(sent, received);
            Assert.Equal(MessageLevel.Warning, received.Level);

            // A lambda that only the helper holds still hears after a collection.
            var seen = new List<string>();
            // The list stays held by the test, but the lambda only by EaHelper; it still hears
            // after the collections, so the helper keeps its subscribers alive.
            SubscribeInto(seen);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            EaHelper.Publish(new TEventArgs<int>(this, "Current", 1));
            Assert.Equal(new[] { "Current" }, seen);
        }

        [Fact]
        public void FilterUnsubscribeContainsAndToken()
        {
            var ev = new EventAggregator().GetEvent<PubSubEvent<Payload>>();
            var seen = new List<int>();
            Action<Payload> even = p => seen.Add(p.Value);
            Action<Payload> all = p => seen.Add(-p.Value);
            ev.Subscribe(even, p => p.Value % 2 == 0);
            SubscriptionToken token = ev.Subscribe(all, true);
            Assert.True(ev.Contains(even));

            // Value 1 fails the even filter, so only the unfiltered handler runs and records −1.
            ev.Publish(new Payload { Value = 1 });
            Assert.Equal(new[] { -1 }, seen);

            ev.Unsubscribe(even);
            Assert.False(ev.Contains(even));
            // Disposing the token returned by Subscribe removes that subscription just as
            // Unsubscribe does.
            token.Dispose();
            Assert.False(ev.Contains(all));
            ev.Publish(new Payload { Value = 2 });
            Assert.Equal(new[] { -1 }, seen);
        }

        [Fact]
        public async Task BackgroundThreadRunsOffPublisherThread()
        {
            var ev = new EventAggregator().GetEvent<PubSubEvent<Payload>>();
            var done = new TaskCompletionSource<int>();
            ev.Subscribe(p => done.SetResult(Environment.CurrentManagedThreadId), ThreadOption.BackgroundThread, true);
            ev.Publish(new Payload());
            // WaitAsync bounds the wait at five seconds, so a handler that never runs fails the
            // test instead of hanging it.
            int handlerThread = await done.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.NotEqual(Environment.CurrentManagedThreadId, handlerThread);
        }

        [Fact]
        public void UIThreadPostsThroughCapturedContext()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            var context = new RecordingContext();
            EventAggregator withContext;
            try
            {
                // The aggregator takes the context current while it is built; the previous one is
                // back before publishing, yet the post still goes to the recording context.
                SynchronizationContext.SetSynchronizationContext(context);
                withContext = new EventAggregator();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            int value = 0;
            var ev = withContext.GetEvent<PubSubEvent<Payload>>();
            ev.Subscribe(p => value = p.Value, ThreadOption.UIThread, true);
            ev.Publish(new Payload { Value = 7 });
            Assert.Equal(1, context.Posts);
            Assert.Equal(7, value);

            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                var without = new EventAggregator().GetEvent<PubSubEvent<Payload>>();
                // With no context at construction a UIThread subscription has nowhere to post, so
                // Subscribe throws.
                Assert.Throws<InvalidOperationException>(() => without.Subscribe(p => { }, ThreadOption.UIThread));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// NoInlining keeps the new Subscriber out of the test's frame, so only the event can hold
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SubscribeNew(PubSubEvent<Payload> ev, bool keepAlive)
        {
            ev.Subscribe(new Subscriber().Handle, keepAlive);
        }

        [Fact]
        public void WeakSubscriptionDroppedOnceCollected()
        {
            var weak = new EventAggregator().GetEvent<PubSubEvent<Payload>>();
            var strong = new EventAggregator().GetEvent<PubSubEvent<Payload>>();
            // Separate aggregators, so each publish reaches just one subscriber: the weak one can
            // be collected, the kept-alive one cannot.
            SubscribeNew(weak, false);
            SubscribeNew(strong, true);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // Reset after the collections so only calls from the two publishes below are counted.
            Subscriber.Calls = 0;
            weak.Publish(new Payload());
            Assert.Equal(0, Subscriber.Calls);
            strong.Publish(new Payload());
            Assert.Equal(1, Subscriber.Calls);
        }
    }
}
