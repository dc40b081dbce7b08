/*
 * Delivers a parameterless notification to handlers grouped by the HandlerTable they were
 * subscribed with, referring to each table only through a WeakReference. Subscribe records a new
 * ulong key under the table's entry. Raise invokes whatever each table's Resolve returns for each
 * key. Unsubscribe lets the table pick the key to drop. All three hold one SpinLock, and each walk
 * of the list deletes entries whose table has been collected.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxvalinFilters
{
    public class WeakEventHub
    {
        private sealed class ListenerEntry
        {
            /// <summary>
            /// Weak, so this entry alone does not keep the table alive; once the table is
            /// collected, Target reads null and the next walk prunes the entry.
            /// </summary>
            private WeakReference target;
            private LinkedList<ulong> keys;
            
            public HandlerTable Target
            {
                get
                {
                    return (HandlerTable)this.target.Target;
                }
            }
            
            public LinkedList<ulong> Keys
            {
                get
                {
                    return this.keys;
                }
                private set
                {
                    this.keys = value;
                }
            }
            
            public ListenerEntry(HandlerTable table)
            {
                this.target = new WeakReference((object)table);
                this.Keys = new LinkedList<ulong>();
            }
        }
        
        private LinkedList<WeakEventHub.ListenerEntry> entries = new LinkedList<WeakEventHub.ListenerEntry>();
        
        /// <summary>
        /// Kept as a mutable field because SpinLock is a struct, and a readonly or copied instance
        /// would lock a copy. It is not reentrant, so handlers run by Raise must not call back into
        /// this hub on that thread.
        /// </summary>
        private SpinLock spinLock = new SpinLock();
        
        /// <summary>
        /// Callers must hold spinLock. Only live entries are compared, by reference, and every live
        /// one is checked before appending, so a table never gets two entries; dead ones passed on
        /// the way are removed.
        /// </summary>
        private WeakEventHub.ListenerEntry GetOrAddEntry(HandlerTable table)
        {
            LinkedListNode<WeakEventHub.ListenerEntry> node = this.entries.First;
            while (node != null)
            {
                HandlerTable current = node.Value.Target;
                if (current == null)
                {
                    LinkedListNode<WeakEventHub.ListenerEntry> next = node.Next;
                    this.entries.Remove(node);
                    node = next;
                }
                else if (object.ReferenceEquals((object)current, (object)table))
                {
                    return node.Value;
                }
                else
                {
                    node = node.Next;
                }
            }

            WeakEventHub.ListenerEntry entry = new WeakEventHub.ListenerEntry(table);
            this.entries.AddLast(entry);
            return entry;
        }
        
        public void Subscribe(Action handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                WeakEventHub.ListenerEntry entry = this.GetOrAddEntry(table);
                Uuid id = new Uuid();
                table.Register(handler, id.ULongValue);
                entry.Keys.AddLast(id.ULongValue);
            }
            finally
            {
                if (lockTaken)
                {
                    this.spinLock.Exit(false);
                }
            }
        }
        
        public void Unsubscribe(Action handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub.ListenerEntry> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub.ListenerEntry> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        if (object.ReferenceEquals((object)current, (object)table))
                        {
                            ulong key = table.Unregister(handler, node.Value.Keys);
                            node.Value.Keys.Remove(key);
                            if (node.Value.Keys.Count == 0)
                            {
                                this.entries.Remove(node);
                            }

                            return;
                        }

                        node = node.Next;
                    }
                }

                // Also reached when the table was already collected, since its entry is pruned
                // above; finally still releases the lock.
                throw new Exception("Tried to detach unsubscribed event: " + handler.ToString());
            }
            finally
            {
                if (lockTaken)
                {
                    this.spinLock.Exit(false);
                }
            }
        }
        
        /// <summary>
        /// Example: h1 and h2 subscribed with table A, then h3 with table B, give entries A{k1,k2}
        /// and B{k3}, so Raise calls h1, h2, h3. If A has been collected, its entry is removed here
        /// and only h3 runs.
        /// </summary>
        public void Raise()
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub.ListenerEntry> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub.ListenerEntry> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Handlers run under the lock; an exception from one of them or from the
                        // cast ends the walk, skipping the rest.
                        foreach (ulong key in node.Value.Keys)
                        {
                            ((Action)current.Resolve(key))();
                        }

                        node = node.Next;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    this.spinLock.Exit(false);
                }
            }
        }
    }
}
