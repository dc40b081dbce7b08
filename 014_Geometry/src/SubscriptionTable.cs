using System;
using System.Collections.Generic;
using System.Threading;

namespace Geometry
{
    /// <summary>
    /// Holds the listeners that EventHub registered for their owner, by handle. The hub keeps the
    /// table only weakly, so the listeners live as long as the owner keeps its table.
    /// </summary>
    public class SubscriptionTable
    {
        private readonly Dictionary<ulong, object> handlers = new Dictionary<ulong, object>();

        /// <summary>
        /// SpinLock is a mutable struct: never readonly, never copied.
        /// </summary>
        private SpinLock locker = new SpinLock();

        internal void Store(object handler, ulong handle)
        {
            bool taken = false;
            try
            {
                locker.Enter(ref taken);
                handlers[handle] = handler;
            }
            finally
            {
                if (taken) locker.Exit(false);
            }
        }

        /// <summary>
        /// Removes the first of the handles whose handler equals the given one and returns it.
        /// </summary>
        internal ulong RemoveHandle(object handler, IEnumerable<ulong> handles)
        {
            bool taken = false;
            try
            {
                locker.Enter(ref taken);
                foreach (ulong handle in handles)
                {
                    if (handlers[handle].Equals(handler))
                    {
                        handlers.Remove(handle);
                        return handle;
                    }
                }
                throw new Exception("Tried to detach not subscribed event: " + handler);
            }
            finally
            {
                if (taken) locker.Exit(false);
            }
        }

        internal object Lookup(ulong handle)
        {
            bool taken = false;
            try
            {
                locker.Enter(ref taken);
                return handlers[handle];
            }
            finally
            {
                if (taken) locker.Exit(false);
            }
        }
    }
}
