/*
 * Raises a six-argument notification to handlers subscribed per HandlerTable, with each table
 * referenced weakly and identified by reference. Subscribe creates or reuses the table's entry and
 * appends the key under which the handler went to the table. Unsubscribe removes one key, and
 * removes the entry once it has none. Raise resolves and calls every key of every live table in
 * list order. Each public method holds the shared SpinLock for its whole body and removes entries
 * it meets for collected tables.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxvalinFilters
{
    public class WeakEventHub6Args<T1, T2, T3, T4, T5, T6>
    {
        /// <summary>
        /// One object per table per hub; Keys keeps subscription order, which is the call order
        /// within that table on Raise.
        /// </summary>
        private sealed class ListenerEntry6Args
        {
            /// <summary>
            /// A WeakReference, so the table can be collected while it still has keys here.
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
            
            public ListenerEntry6Args(HandlerTable table)
            {
                this.target = new WeakReference((object)table);
                this.Keys = new LinkedList<ulong>();
            }
        }
        
        private LinkedList<WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args> entries = new LinkedList<WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args>();
        
        /// <summary>
        /// Every list access happens between Enter and Exit of this lock, including the handler
        /// calls in Raise, so a slow handler delays other threads that subscribe or raise.
        /// </summary>
        private SpinLock spinLock = new SpinLock();
        
        /// <summary>
        /// Entries after the matching one are not checked for collection on this call; a later walk
        /// removes them.
        /// </summary>
        private WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args GetOrAddEntry(HandlerTable table)
        {
            LinkedListNode<WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args> node = this.entries.First;
            while (node != null)
            {
                HandlerTable current = node.Value.Target;
                if (current == null)
                {
                    LinkedListNode<WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args> next = node.Next;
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

            WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args entry = new WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args(table);
            this.entries.AddLast(entry);
            return entry;
        }
        
        public void Subscribe(Action<T1, T2, T3, T4, T5, T6> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                // Enter sets lockTaken only once the lock is held, so the finally block releases
                // it only if it was acquired.
                this.spinLock.Enter(ref lockTaken);
                WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args entry = this.GetOrAddEntry(table);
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
        /// Unlike Subscribe, this never adds an entry: an unknown table, or one already collected,
        /// ends in the exception below.
        /// </summary>
        public void Unsubscribe(Action<T1, T2, T3, T4, T5, T6> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        if (object.ReferenceEquals((object)current, (object)table))
                        {
                            ulong key = table.Unregister(handler, node.Value.Keys);
                            node.Value.Keys.Remove(key);
                            // A zero count means the last key for this table is gone, so the entry
                            // is unlinked.
                            if (node.Value.Keys.Count == 0)
                            {
                                this.entries.Remove(node);
                            }

                            return;
                        }

                        node = node.Next;
                    }
                }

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
        /// Example: tables A{k1} and B{k2,k3} give three delegate calls per Raise, each with arg1
        /// to arg6. If B has no other live reference and is collected, later Raises call only the
        /// delegate for k1.
        /// </summary>
        public void Raise(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub6Args<T1, T2, T3, T4, T5, T6>.ListenerEntry6Args> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Keys are enumerated in place; handlers cannot change this list through
                        // the hub while the lock is held.
                        foreach (ulong key in node.Value.Keys)
                        {
                            ((Action<T1, T2, T3, T4, T5, T6>)current.Resolve(key))(arg1, arg2, arg3, arg4, arg5, arg6);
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
