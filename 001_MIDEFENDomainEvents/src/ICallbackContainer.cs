/*
 * Contract for storing callbacks per event type and returning those stored for a given type.
 */
using System;
using System.Collections.Generic;
namespace MIDEFEN.DomainEvents
{
    public interface ICallbackContainer
    {
        IDisposable Add<TEvent>(Delegate callback);

        void Remove<TEvent>(Delegate callback);

        IEnumerable<Action<TEvent>> Callbacks<TEvent>();

        void Clear();
    }
}
