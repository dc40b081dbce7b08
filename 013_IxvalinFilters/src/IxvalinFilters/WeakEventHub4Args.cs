using System;
using System.Collections.Generic;
using System.Threading;

namespace IxvalinFilters
{
    public class WeakEventHub4Args<T1, T2, T3, T4>
    {
        /// <summary>
        /// Binds a weakly referenced table to the keys registered with it; the hub does not store
        /// the handler delegates themselves.
        /// </summary>
        private sealed class ListenerEntry4Args
        {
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
            
            public ListenerEntry4Args(HandlerTable table)
            {
                this.target = new WeakReference((object)table);
                this.Keys = new LinkedList<ulong>();
            }
        }
        
        /// <summary>
        /// Holds at most one entry per live table, since GetOrAddEntry checks every live entry
        /// before appending.
        /// </summary>
        private LinkedList<WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args> entries = new LinkedList<WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args>();
        
        /// <summary>
        /// Not reentrant: a handler invoked from Raise that subscribes, unsubscribes or raises on
        /// this same hub would try to take it again on the same thread.
        /// </summary>
        private SpinLock spinLock = new SpinLock();
        
        /// <summary>
        /// A table is matched by reference, not by Equals, so two equal but distinct tables get
        /// separate entries.
        /// </summary>
        private WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args GetOrAddEntry(HandlerTable table)
        {
            LinkedListNode<WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args> node = this.entries.First;
            while (node != null)
            {
                HandlerTable current = node.Value.Target;
                if (current == null)
                {
                    LinkedListNode<WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args> next = node.Next;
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

            WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args entry = new WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args(table);
            this.entries.AddLast(entry);
            return entry;
        }
        
        /// <summary>
        /// GetOrAddEntry runs first, so the entry exists before the table sees the handler; the new
        /// key goes at the end of the entry's list.
        /// </summary>
        public void Subscribe(Action<T1, T2, T3, T4> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args entry = this.GetOrAddEntry(table);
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
        /// Removes one key per call: Unregister receives the entry's whole key list, and the key it
        /// returns is removed from that list.
        /// </summary>
        public void Unsubscribe(Action<T1, T2, T3, T4> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        if (object.ReferenceEquals((object)current, (object)table))
                        {
                            ulong key = table.Unregister(handler, node.Value.Keys);
                            node.Value.Keys.Remove(key);
                            // With no keys left, the entry is removed, so a table whose handlers
                            // are all gone no longer appears in Raise.
                            if (node.Value.Keys.Count == 0)
                            {
                                this.entries.Remove(node);
                            }

                            return;
                        }

                        node = node.Next;
                    }
                }

                // Thrown inside try, so finally still releases the lock.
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
        
        public void Raise(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub4Args<T1, T2, T3, T4>.ListenerEntry4Args> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Entries found dead are unlinked before their keys are looked at, so a
                        // collected table's keys are never resolved.
                        foreach (ulong key in node.Value.Keys)
                        {
                            ((Action<T1, T2, T3, T4>)current.Resolve(key))(arg1, arg2, arg3, arg4);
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
