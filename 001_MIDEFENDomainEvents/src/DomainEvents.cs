/*
 * Static entry point that sends registration, raising and removal of domain events through a
 * replaceable container, which starts as a CallbackContainer. Setting a new container leaves
 * earlier registrations behind in the old one.
 */
using System;

namespace MIDEFEN.DomainEvents
{
    public static class DomainEvents
    {
        public static ICallbackContainer CallbackContainer { get; set; }

        static DomainEvents()
        {
            CallbackContainer = new CallbackContainer();
        }

        public static IDisposable RegisterCallback<TEvent>(Action<TEvent> callback) where TEvent : IDomainEvent
        {
            return CallbackContainer.Add<TEvent>(callback);
        }

        public static void Raise<TEvent>(TEvent @event) where TEvent : IDomainEvent
        {
            // With the default container, callbacks run synchronously in registration order, and
            // an exception from one stops the rest.
            foreach (var callback in CallbackContainer.Callbacks<TEvent>())
            {
                callback(@event);
            }
        }

        public static void UnregisterCallback<TEvent>(Action<TEvent> callback) where TEvent : IDomainEvent
        {
            CallbackContainer.Remove<TEvent>(callback);
        }

        public static void ClearCallbacks()
        {
            CallbackContainer.Clear();
        }
    }
}
