using System;
using System.Collections.Generic;
using System.Threading;

namespace Geometry
{
    /// <summary>
    /// Event with no arguments. Listeners live in SubscriptionTable objects that the hub holds only
    /// weakly, so a table that is no longer referenced elsewhere drops its listeners. Its entry is
    /// removed on the next subscribe, unsubscribe or raise.
    /// </summary>
    public class EventHub
    {
        /// <summary>
        /// One entry per table. It keeps the handles this hub registered in that table, in
        /// subscription order.
        /// </summary>
        private class Subscription
        {
            private WeakReference weakreference;
            /// <summary>
            /// Returns null once the table has been collected. Read it into a local first, because
            /// a second read may return null even if the first did not.
            /// </summary>
            public SubscriptionTable Target
            {
                get
                {
                    // The WeakReference lets the GC collect the table. Stale entries are swept
                    // whenever the subscription list is walked.
                    return (SubscriptionTable)this.weakreference.Target;
                }
            }

            private LinkedList<ulong> handles;
            public LinkedList<ulong> Handles
            {
                get
                {
                    return handles;
                }
                private set
                {
                    handles = value;
                }
            }

            public Subscription(SubscriptionTable table)
            {
                weakreference = new WeakReference(table);
                Handles = new LinkedList<ulong>();
            }
        }

        LinkedList<Subscription> subscriptions = new LinkedList<Subscription>();

        /// <summary>
        /// SpinLock is a mutable struct, so this field must never be copied or made readonly. A
        /// copy would lock its own state.
        /// </summary>
        SpinLock locker = new SpinLock();

        /// <summary>
        /// Looks up the entry of a subscription table and creates one if there is none.
        /// Entries whose table was collected are removed on the way.
        /// </summary>
        private Subscription BindNodeToEvent(SubscriptionTable table)
        {
            LinkedListNode<Subscription> node = subscriptions.First;
            while (node != null)
            {
                // Holding the target in a local keeps it alive for the rest of this iteration.
                SubscriptionTable target = node.Value.Target;
                if (target == null)
                {
                    LinkedListNode<Subscription> next = node.Next;
                    // Take Next before Remove, because a removed node no longer links into the
                    // list.
                    subscriptions.Remove(node);
                    node = next;
                }
                else
                {
                    // Tables match by reference identity, not by Equals, so two equal but distinct
                    // tables get separate entries.
                    if (ReferenceEquals(target, table))
                        return node.Value;

                    node = node.Next;
                }
            }

            Subscription subscription = new Subscription(table);
            subscriptions.AddLast(subscription);
            return subscription;
        }

        /// <summary>
        /// Adds a listener.
        /// </summary>
        public void Subscribe(Action action, SubscriptionTable table)
        {
            // The flag tells finally whether Enter actually took the lock. Exit is called only in
            // that case, and a failed Enter never releases a lock held by someone else.
            bool l = false;
            try
            {
                locker.Enter(ref l);
                Subscription subscription = BindNodeToEvent(table);
                // Each subscription gets a fresh id from the long counter, so the same action
                // subscribed twice has two handles and fires twice.
                UniqueId uuid = new UniqueId();
                // Store comes before recording the handle. If Store throws, the entry keeps no
                // handle the table lacks; a newly created entry may be left with no handles.
                table.Store(action, uuid.ULongId);
                subscription.Handles.AddLast(uuid.ULongId);
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }

        /// <summary>
        /// Removes a listener
        /// </summary>
        public void Unsubscribe(Action action, SubscriptionTable table)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                LinkedListNode<Subscription> node = subscriptions.First;
                while (node != null)
                {
                    SubscriptionTable target = node.Value.Target;
                    if (target == null)
                    {
                        LinkedListNode<Subscription> next = node.Next;
                        subscriptions.Remove(node);
                        node = next;
                    }
                    else
                    {
                        if (ReferenceEquals(target, table))
                        {
                            // The table decides which of this entry's handles belongs to the
                            // action. The returned id is then dropped from the list here as well,
                            // so both sides stay in step.
                            ulong id = table.RemoveHandle(action, node.Value.Handles);
                            node.Value.Handles.Remove(id);
                            // An entry with no handles left is removed, so its table is not kept
                            // on the list needlessly.
                            if (node.Value.Handles.Count == 0)
                                subscriptions.Remove(node);
                            return;
                        }
                        node = node.Next;
                    }
                }

                // Reached when the table has no live entry in this hub, which includes a table
                // that was never used here.
                throw new Exception("Tried to detach unsubscribed event: " + action.ToString());
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }

        /// <summary>
        /// Fires all listeners.
        /// </summary>
        public void Raise()
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                LinkedListNode<Subscription> node = subscriptions.First;
                while (node != null)
                {
                    SubscriptionTable target = node.Value.Target;
                    if (target == null)
                    {
                        LinkedListNode<Subscription> next = node.Next;
                        subscriptions.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Listeners run in subscription order while the spin lock is held. A
                        // listener that subscribes, unsubscribes or raises on this same hub would
                        // try to re-enter the lock, and long handlers stall other threads spinning
                        // on it.
                        foreach (ulong handle in node.Value.Handles)
                            ((Action)target.Lookup(handle))();
                        node = node.Next;
                    }
                }
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }
    }

    /// <summary>
    /// Same design as EventHub, with one argument passed to every listener.
    /// </summary>
    public class EventHub1<ARG1>
    {
        private class Subscription
        {
            private WeakReference weakreference;
            public SubscriptionTable Target
            {
                get
                {
                    return (SubscriptionTable)this.weakreference.Target;
                }
            }

            private LinkedList<ulong> handles;
            public LinkedList<ulong> Handles
            {
                get
                {
                    return handles;
                }
                private set
                {
                    handles = value;
                }
            }

            public Subscription(SubscriptionTable table)
            {
                weakreference = new WeakReference(table);
                Handles = new LinkedList<ulong>();
            }
        }

        /// <summary>
        /// Entries are kept in the order their tables first subscribed, and listeners fire in that
        /// order.
        /// </summary>
        LinkedList<Subscription> subscriptions = new LinkedList<Subscription>();

        /// <summary>
        /// A SpinLock struct: never copy it or mark it readonly.
        /// </summary>
        SpinLock locker = new SpinLock();

        /// <summary>
        /// Looks up the entry of a subscription table and creates one if there is none.
        /// Entries whose table was collected are removed on the way.
        /// </summary>
        private Subscription BindNodeToEvent(SubscriptionTable table)
        {
            LinkedListNode<Subscription> node = subscriptions.First;
            while (node != null)
            {
                SubscriptionTable target = node.Value.Target;
                if (target == null)
                {
                    LinkedListNode<Subscription> next = node.Next;
                    subscriptions.Remove(node);
                    node = next;
                }
                else
                {
                    if (ReferenceEquals(target, table))
                        return node.Value;

                    node = node.Next;
                }
            }

            Subscription subscription = new Subscription(table);
            subscriptions.AddLast(subscription);
            return subscription;
        }

        /// <summary>
        /// Adds a listener.
        /// </summary>
        public void Subscribe(Action<ARG1> action, SubscriptionTable table)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                Subscription subscription = BindNodeToEvent(table);
                // A fresh id for every call, so duplicate subscriptions fire more than once.
                UniqueId uuid = new UniqueId();
                table.Store(action, uuid.ULongId);
                subscription.Handles.AddLast(uuid.ULongId);
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }

        /// <summary>
        /// Removes a listener
        /// </summary>
        public void Unsubscribe(Action<ARG1> action, SubscriptionTable table)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                LinkedListNode<Subscription> node = subscriptions.First;
                while (node != null)
                {
                    SubscriptionTable target = node.Value.Target;
                    if (target == null)
                    {
                        LinkedListNode<Subscription> next = node.Next;
                        subscriptions.Remove(node);
                        node = next;
                    }
                    else
                    {
                        if (ReferenceEquals(target, table))
                        {
                            // The handle is removed from both the table and this entry, and the
                            // entry is dropped once it is empty.
                            ulong id = table.RemoveHandle(action, node.Value.Handles);
                            node.Value.Handles.Remove(id);
                            if (node.Value.Handles.Count == 0)
                                subscriptions.Remove(node);
                            return;
                        }
                        node = node.Next;
                    }
                }

                // Thrown when no live entry exists for the table.
                throw new Exception("Tried to detach unsubscribed event: " + action.ToString());
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }

        /// <summary>
        /// Fires all listeners.
        /// </summary>
        public void Raise(ARG1 arg1)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                LinkedListNode<Subscription> node = subscriptions.First;
                while (node != null)
                {
                    SubscriptionTable target = node.Value.Target;
                    if (target == null)
                    {
                        LinkedListNode<Subscription> next = node.Next;
                        subscriptions.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Runs while the lock is held, so calling back into this hub from a
                        // listener would spin on the lock.
                        foreach (ulong handle in node.Value.Handles)
                            ((Action<ARG1>)target.Lookup(handle))(arg1);
                        node = node.Next;
                    }
                }
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }
    }

    /// <summary>
    /// Same design as EventHub, with two arguments passed to every listener.
    /// </summary>
    public class EventHub2<ARG1, ARG2>
    {
        private class Subscription
        {
            private WeakReference weakreference;
            public SubscriptionTable Target
            {
                get
                {
                    return (SubscriptionTable)this.weakreference.Target;
                }
            }

            private LinkedList<ulong> handles;
            public LinkedList<ulong> Handles
            {
                get
                {
                    return handles;
                }
                private set
                {
                    handles = value;
                }
            }

            public Subscription(SubscriptionTable table)
            {
                weakreference = new WeakReference(table);
                Handles = new LinkedList<ulong>();
            }
        }

        LinkedList<Subscription> subscriptions = new LinkedList<Subscription>();

        /// <summary>
        /// A SpinLock struct: never copy it or mark it readonly.
        /// </summary>
        SpinLock locker = new SpinLock();

        /// <summary>
        /// Looks up the entry of a subscription table and creates one if there is none.
        /// Entries whose table was collected are removed on the way.
        /// </summary>
        private Subscription BindNodeToEvent(SubscriptionTable table)
        {
            LinkedListNode<Subscription> node = subscriptions.First;
            while (node != null)
            {
                SubscriptionTable target = node.Value.Target;
                if (target == null)
                {
                    LinkedListNode<Subscription> next = node.Next;
                    subscriptions.Remove(node);
                    node = next;
                }
                else
                {
                    if (ReferenceEquals(target, table))
                        return node.Value;

                    node = node.Next;
                }
            }

            Subscription subscription = new Subscription(table);
            subscriptions.AddLast(subscription);
            return subscription;
        }

        /// <summary>
        /// Adds a listener.
        /// </summary>
        public void Subscribe(Action<ARG1, ARG2> action, SubscriptionTable table)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                Subscription subscription = BindNodeToEvent(table);
                // A fresh id for every call, so duplicate subscriptions fire more than once.
                UniqueId uuid = new UniqueId();
                table.Store(action, uuid.ULongId);
                subscription.Handles.AddLast(uuid.ULongId);
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }

        /// <summary>
        /// Removes a listener
        /// </summary>
        public void Unsubscribe(Action<ARG1, ARG2> action, SubscriptionTable table)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                LinkedListNode<Subscription> node = subscriptions.First;
                while (node != null)
                {
                    SubscriptionTable target = node.Value.Target;
                    if (target == null)
                    {
                        LinkedListNode<Subscription> next = node.Next;
                        subscriptions.Remove(node);
                        node = next;
                    }
                    else
                    {
                        if (ReferenceEquals(target, table))
                        {
                            // The handle is removed from both the table and this entry, and the
                            // entry is dropped once it is empty.
                            ulong id = table.RemoveHandle(action, node.Value.Handles);
                            node.Value.Handles.Remove(id);
                            if (node.Value.Handles.Count == 0)
                                subscriptions.Remove(node);
                            return;
                        }
                        node = node.Next;
                    }
                }

                throw new Exception("Tried to detach unsubscribed event: " + action.ToString());
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }

        /// <summary>
        /// Fires all listeners.
        /// </summary>
        public void Raise(ARG1 arg1, ARG2 arg2)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                LinkedListNode<Subscription> node = subscriptions.First;
                while (node != null)
                {
                    SubscriptionTable target = node.Value.Target;
                    if (target == null)
                    {
                        LinkedListNode<Subscription> next = node.Next;
                        subscriptions.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Runs while the lock is held, and the cast expects the stored delegate to
                        // be Action<ARG1, ARG2>.
                        foreach (ulong handle in node.Value.Handles)
                            ((Action<ARG1, ARG2>)target.Lookup(handle))(arg1, arg2);
                        node = node.Next;
                    }
                }
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }
    }

    /// <summary>
    /// Same design as EventHub, with three arguments passed to every listener.
    /// </summary>
    public class EventHub3<ARG1, ARG2, ARG3>
    {
        private class Subscription
        {
            private WeakReference weakreference;
            public SubscriptionTable Target
            {
                get
                {
                    return (SubscriptionTable)this.weakreference.Target;
                }
            }

            private LinkedList<ulong> handles;
            public LinkedList<ulong> Handles
            {
                get
                {
                    return handles;
                }
                private set
                {
                    handles = value;
                }
            }

            public Subscription(SubscriptionTable table)
            {
                weakreference = new WeakReference(table);
                Handles = new LinkedList<ulong>();
            }
        }

        LinkedList<Subscription> subscriptions = new LinkedList<Subscription>();

        /// <summary>
        /// A SpinLock struct: never copy it or mark it readonly.
        /// </summary>
        SpinLock locker = new SpinLock();

        /// <summary>
        /// Looks up the entry of a subscription table and creates one if there is none.
        /// Entries whose table was collected are removed on the way.
        /// </summary>
        private Subscription BindNodeToEvent(SubscriptionTable table)
        {
            LinkedListNode<Subscription> node = subscriptions.First;
            while (node != null)
            {
                SubscriptionTable target = node.Value.Target;
                if (target == null)
                {
                    LinkedListNode<Subscription> next = node.Next;
                    subscriptions.Remove(node);
                    node = next;
                }
                else
                {
                    if (ReferenceEquals(target, table))
                        return node.Value;

                    node = node.Next;
                }
            }

            Subscription subscription = new Subscription(table);
            subscriptions.AddLast(subscription);
            return subscription;
        }

        /// <summary>
        /// Adds a listener.
        /// </summary>
        public void Subscribe(Action<ARG1, ARG2, ARG3> action, SubscriptionTable table)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                Subscription subscription = BindNodeToEvent(table);
                // A fresh id for every call, so duplicate subscriptions fire more than once.
                UniqueId uuid = new UniqueId();
                table.Store(action, uuid.ULongId);
                subscription.Handles.AddLast(uuid.ULongId);
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }

        /// <summary>
        /// Removes a listener
        /// </summary>
        public void Unsubscribe(Action<ARG1, ARG2, ARG3> action, SubscriptionTable table)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                LinkedListNode<Subscription> node = subscriptions.First;
                while (node != null)
                {
                    SubscriptionTable target = node.Value.Target;
                    if (target == null)
                    {
                        LinkedListNode<Subscription> next = node.Next;
                        subscriptions.Remove(node);
                        node = next;
                    }
                    else
                    {
                        if (ReferenceEquals(target, table))
                        {
                            // The handle is removed from both the table and this entry, and the
                            // entry is dropped once it is empty.
                            ulong id = table.RemoveHandle(action, node.Value.Handles);
                            node.Value.Handles.Remove(id);
                            if (node.Value.Handles.Count == 0)
                                subscriptions.Remove(node);
                            return;
                        }
                        node = node.Next;
                    }
                }

                throw new Exception("Tried to detach unsubscribed event: " + action.ToString());
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }

        /// <summary>
        /// Fires all listeners.
        /// </summary>
        public void Raise(ARG1 arg1, ARG2 arg2, ARG3 arg3)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                LinkedListNode<Subscription> node = subscriptions.First;
                while (node != null)
                {
                    SubscriptionTable target = node.Value.Target;
                    if (target == null)
                    {
                        LinkedListNode<Subscription> next = node.Next;
                        subscriptions.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Runs while the lock is held, and the cast expects the stored delegate to
                        // be Action<ARG1, ARG2, ARG3>.
                        foreach (ulong handle in node.Value.Handles)
                            ((Action<ARG1, ARG2, ARG3>)target.Lookup(handle))(arg1, arg2, arg3);
                        node = node.Next;
                    }
                }
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }
    }

    /// <summary>
    /// Same design as EventHub, with four arguments passed to every listener.
    /// </summary>
    public class EventHub4<ARG1, ARG2, ARG3, ARG4>
    {
        private class Subscription
        {
            private WeakReference weakreference;
            public SubscriptionTable Target
            {
                get
                {
                    return (SubscriptionTable)this.weakreference.Target;
                }
            }

            private LinkedList<ulong> handles;
            public LinkedList<ulong> Handles
            {
                get
                {
                    return handles;
                }
                private set
                {
                    handles = value;
                }
            }

            public Subscription(SubscriptionTable table)
            {
                weakreference = new WeakReference(table);
                Handles = new LinkedList<ulong>();
            }
        }

        LinkedList<Subscription> subscriptions = new LinkedList<Subscription>();

        /// <summary>
        /// A SpinLock struct: never copy it or mark it readonly.
        /// </summary>
        SpinLock locker = new SpinLock();

        /// <summary>
        /// Looks up the entry of a subscription table and creates one if there is none.
        /// Entries whose table was collected are removed on the way.
        /// </summary>
        private Subscription BindNodeToEvent(SubscriptionTable table)
        {
            LinkedListNode<Subscription> node = subscriptions.First;
            while (node != null)
            {
                SubscriptionTable target = node.Value.Target;
                if (target == null)
                {
                    LinkedListNode<Subscription> next = node.Next;
                    subscriptions.Remove(node);
                    node = next;
                }
                else
                {
                    if (ReferenceEquals(target, table))
                        return node.Value;

                    node = node.Next;
                }
            }

            Subscription subscription = new Subscription(table);
            subscriptions.AddLast(subscription);
            return subscription;
        }

        /// <summary>
        /// Adds a listener.
        /// </summary>
        public void Subscribe(Action<ARG1, ARG2, ARG3, ARG4> action, SubscriptionTable table)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                Subscription subscription = BindNodeToEvent(table);
                // A fresh id for every call, so duplicate subscriptions fire more than once.
                UniqueId uuid = new UniqueId();
                table.Store(action, uuid.ULongId);
                subscription.Handles.AddLast(uuid.ULongId);
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }

        /// <summary>
        /// Removes a listener
        /// </summary>
        public void Unsubscribe(Action<ARG1, ARG2, ARG3, ARG4> action, SubscriptionTable table)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                LinkedListNode<Subscription> node = subscriptions.First;
                while (node != null)
                {
                    SubscriptionTable target = node.Value.Target;
                    if (target == null)
                    {
                        LinkedListNode<Subscription> next = node.Next;
                        subscriptions.Remove(node);
                        node = next;
                    }
                    else
                    {
                        if (ReferenceEquals(target, table))
                        {
                            // The handle is removed from both the table and this entry, and the
                            // entry is dropped once it is empty.
                            ulong id = table.RemoveHandle(action, node.Value.Handles);
                            node.Value.Handles.Remove(id);
                            if (node.Value.Handles.Count == 0)
                                subscriptions.Remove(node);
                            return;
                        }
                        node = node.Next;
                    }
                }

                throw new Exception("Tried to detach unsubscribed event: " + action.ToString());
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }

        /// <summary>
        /// Fires all listeners.
        /// </summary>
        public void Raise(ARG1 arg1, ARG2 arg2, ARG3 arg3, ARG4 arg4)
        {
            bool l = false;
            try
            {
                locker.Enter(ref l);
                LinkedListNode<Subscription> node = subscriptions.First;
                while (node != null)
                {
                    SubscriptionTable target = node.Value.Target;
                    if (target == null)
                    {
                        LinkedListNode<Subscription> next = node.Next;
                        subscriptions.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Runs while the lock is held, and the cast expects the stored delegate to
                        // be Action<ARG1, ARG2, ARG3, ARG4>.
                        foreach (ulong handle in node.Value.Handles)
                            ((Action<ARG1, ARG2, ARG3, ARG4>)target.Lookup(handle))(arg1, arg2, arg3, arg4);
                        node = node.Next;
                    }
                }
            }
            finally
            {
                if (l) locker.Exit(false);
            }
        }
    }
}
