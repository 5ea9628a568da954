/*
 * Keeps event callbacks in one list per event type, keyed by the generic type argument of each
 * call. Add appends to that list and returns a handle that later removes the same delegate from
 * the same list. Callbacks reads the live list back and keeps only the delegates of type
 * Action<TEvent>.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIDEFEN.DomainEvents
{
    public class CallbackContainer : ICallbackContainer
    {
        /// <summary>
        /// Holds the list instance rather than the event type, so after Clear a handle only edits a
        /// list the container no longer holds.
        /// </summary>
        private class Disposer : IDisposable
        {
            private IList<Delegate> callbacks;

            private Delegate callback;

            public Disposer(IList<Delegate> callbacks, Delegate callback)
            {
                this.callback = callback;
                this.callbacks = callbacks;
            }

            public void Dispose()
            {
                callbacks.Remove(callback);
            }
        }

        private Dictionary<Type, IList<Delegate>> callbacks;

        public CallbackContainer()
        {
            callbacks = new Dictionary<Type, IList<Delegate>>();
        }

        public IDisposable Add<TEvent>(Delegate callback)
        {
            IList<Delegate> existing;
            if (callbacks.TryGetValue(typeof(TEvent), out existing))
            {
                // Duplicates are kept, so adding one delegate twice makes it run twice, and each
                // Remove or Dispose drops one copy.
                existing.Add(callback);
            }
            else
            {
                existing = new List<Delegate>() { callback };
                callbacks[typeof(TEvent)] = existing;
            }
            return new Disposer(existing, callback);
        }

        public void Remove<TEvent>(Delegate callback)
        {
            IList<Delegate> existing;
            if (callbacks.TryGetValue(typeof(TEvent), out existing))
            {
                existing.Remove(callback);
            }
        }

        public void Clear()
        {
            callbacks.Clear();
        }

        public IEnumerable<Action<TEvent>> Callbacks<TEvent>()
        {
            IList<Delegate> existing;
            if (callbacks.TryGetValue(typeof(TEvent), out existing))
            {
                // The result is lazy over the live list, so changing that list during enumeration
                // throws InvalidOperationException, for example when a raised callback unregisters
                // itself.
                return existing.OfType<Action<TEvent>>();
            }
            return new Action<TEvent>[0];
        }

    }

}
