/*
 * Pins down the static DomainEvents bus: handlers registered per event type run in subscription
 * order, stop when their delegate is unregistered or their returned token is disposed, and are all
 * dropped by ClearCallbacks. Because the bus is static and shared, each test's constructor clears
 * it. The class also sits in the DomainEvents collection, so xUnit does not run it in parallel
 * with other classes in that collection.
 */
using System;
using System.Collections.Generic;
using MIDEFEN.DomainEvents;
using Xunit;

namespace Game.Tests.DomainEventsTests
{
    public class Pinged : IDomainEvent { public int N; }
    public class Other : IDomainEvent { }

    [Collection("DomainEvents")]
    public class DomainEventsTests
    {
        private readonly List<string> ran = new List<string>();

        public DomainEventsTests()
        {
            // xUnit builds a new instance for every test, so this clear runs before each one and
            // no handler leaks from one test into the next.
            DomainEvents.ClearCallbacks();
        }

        [Fact]
        public void RaiseCallsRegisteredHandlersInSubscriptionOrder()
        {
            DomainEvents.RegisterCallback<Pinged>(e => ran.Add("a" + e.N));
            DomainEvents.RegisterCallback<Pinged>(e => ran.Add("b" + e.N));
            DomainEvents.Raise(new Pinged { N = 1 });
            Assert.Equal(new[] { "a1", "b1" }, ran);
        }

        [Fact]
        public void UnregisterCallbackStopsThatHandler()
        {
            // The delegate is kept in a variable so that the same instance can be passed to
            // UnregisterCallback; writing the lambda again would make a different delegate.
            Action<Pinged> a = e => ran.Add("a");
            DomainEvents.RegisterCallback(a);
            DomainEvents.RegisterCallback<Pinged>(e => ran.Add("b"));
            DomainEvents.UnregisterCallback(a);
            DomainEvents.Raise(new Pinged());
            Assert.Equal(new[] { "b" }, ran);
        }

        [Fact]
        public void DisposingTheTokenStopsThatHandler()
        {
            IDisposable token = DomainEvents.RegisterCallback<Pinged>(e => ran.Add("a"));
            DomainEvents.RegisterCallback<Pinged>(e => ran.Add("b"));
            token.Dispose();
            DomainEvents.Raise(new Pinged());
            Assert.Equal(new[] { "b" }, ran);
        }

        [Fact]
        public void ClearCallbacksDropsEveryHandler()
        {
            DomainEvents.RegisterCallback<Pinged>(e => ran.Add("a"));
            DomainEvents.RegisterCallback<Other>(e => ran.Add("o"));
            DomainEvents.ClearCallbacks();
            DomainEvents.Raise(new Pinged());
            DomainEvents.Raise(new Other());
            Assert.Empty(ran);
        }

        [Fact]
        public void TheSameHandlerAddedTwiceRunsTwiceAndRemoveTakesOneCopy()
        {
            Action<Pinged> a = e => ran.Add("a");
            DomainEvents.RegisterCallback(a);
            DomainEvents.RegisterCallback(a);
            DomainEvents.Raise(new Pinged());
            Assert.Equal(2, ran.Count);
            DomainEvents.UnregisterCallback(a);
            DomainEvents.Raise(new Pinged());
            // The two registrations added two entries on the first raise. After one removal, the
            // second raise adds just one more, making 3.
            Assert.Equal(3, ran.Count);
        }

        [Fact]
        public void ATypeWithNoHandlerRaisesNothing()
        {
            DomainEvents.RegisterCallback<Pinged>(e => ran.Add("a"));
            DomainEvents.Raise(new Other());
            Assert.Empty(ran);
        }

        [Fact]
        public void AHandlerThatThrowsStopsTheRest()
        {
            DomainEvents.RegisterCallback<Pinged>(e => throw new InvalidOperationException("boom"));
            DomainEvents.RegisterCallback<Pinged>(e => ran.Add("b"));
            Assert.Throws<InvalidOperationException>(() => DomainEvents.Raise(new Pinged()));
            // Empty means "b" never ran: the exception from the first handler leaves Raise before
            // the second handler is called.
            Assert.Empty(ran);
        }
    }
}
