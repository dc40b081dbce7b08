/*
 * Broadcasts two arguments to handlers subscribed per HandlerTable. The hub keeps each table
 * through a WeakReference and keeps only ulong keys, never the delegates. Subscribe and
 * Unsubscribe change one table's key list, and Raise resolves every key through its table and
 * calls the delegate with both arguments. Every public method runs inside the same SpinLock, and
 * any walk that meets a collected table drops that entry.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxvalinFilters
{
    public class WeakEventHub2Args<T1, T2>
    {
        private sealed class ListenerEntry2Args
        {
            /// <summary>
            /// Held weakly, so subscribing through this hub adds no strong reference to the table.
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
            
            public ListenerEntry2Args(HandlerTable table)
            {
                this.target = new WeakReference((object)table);
                this.Keys = new LinkedList<ulong>();
            }
        }
        
        private LinkedList<WeakEventHub2Args<T1, T2>.ListenerEntry2Args> entries = new LinkedList<WeakEventHub2Args<T1, T2>.ListenerEntry2Args>();
        
        /// <summary>
        /// A struct held in a writable field so that Enter and Exit act on this instance.
        /// Exit(false) releases without a full memory barrier.
        /// </summary>
        private SpinLock spinLock = new SpinLock();
        
        /// <summary>
        /// Requires the lock. It stops at the first live entry that is the same object as table, so
        /// entries after it are not swept on this call; a miss appends a fresh entry at the end.
        /// </summary>
        private WeakEventHub2Args<T1, T2>.ListenerEntry2Args GetOrAddEntry(HandlerTable table)
        {
            LinkedListNode<WeakEventHub2Args<T1, T2>.ListenerEntry2Args> node = this.entries.First;
            while (node != null)
            {
                HandlerTable current = node.Value.Target;
                if (current == null)
                {
                    LinkedListNode<WeakEventHub2Args<T1, T2>.ListenerEntry2Args> next = node.Next;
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

            WeakEventHub2Args<T1, T2>.ListenerEntry2Args entry = new WeakEventHub2Args<T1, T2>.ListenerEntry2Args(table);
            this.entries.AddLast(entry);
            return entry;
        }
        
        public void Subscribe(Action<T1, T2> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                WeakEventHub2Args<T1, T2>.ListenerEntry2Args entry = this.GetOrAddEntry(table);
                // The key is added to the entry only after Register returns, so if Register
                // throws, the entry gains no key and finally still releases the lock.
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
        
        /// <summary>
        /// Example: with k1 for h1 and k2 for h2 under table A, if Unregister returns k1, A is left
        /// with {k2}. Removing h2 then empties the list and drops A's entry, so a further
        /// Unsubscribe with A throws below.
        /// </summary>
        public void Unsubscribe(Action<T1, T2> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub2Args<T1, T2>.ListenerEntry2Args> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub2Args<T1, T2>.ListenerEntry2Args> next = node.Next;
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

                // Also hit when the table is alive but has no entry here, or when its entry was
                // already emptied and removed.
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
        
        public void Raise(T1 arg1, T2 arg2)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub2Args<T1, T2>.ListenerEntry2Args> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub2Args<T1, T2>.ListenerEntry2Args> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Each delegate gets the same arg1 and arg2 while the lock is still held,
                        // in key order within the table.
                        foreach (ulong key in node.Value.Keys)
                        {
                            ((Action<T1, T2>)current.Resolve(key))(arg1, arg2);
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
