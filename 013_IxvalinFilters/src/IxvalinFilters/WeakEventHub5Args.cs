/*
 * Calls handlers taking five arguments, grouped by the HandlerTable passed at subscription. The
 * hub holds tables only through WeakReference objects, plus the ulong keys under which handlers
 * were passed to them, so its list never keeps a table alive. Raise resolves each key back through
 * its table. One SpinLock guards the list across Subscribe, Unsubscribe and Raise, and each of
 * them prunes entries whose table has been collected.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxvalinFilters
{
    public class WeakEventHub5Args<T1, T2, T3, T4, T5>
    {
        /// <summary>
        /// Target and Keys are read only while the hub's lock is held, and the keys list is shared
        /// with Unregister during Unsubscribe.
        /// </summary>
        private sealed class ListenerEntry5Args
        {
            private WeakReference target;
            private LinkedList<ulong> keys;
            
            public HandlerTable Target
            {
                get
                {
                    // Yields null after collection; the cast is sound because the constructor
                    // stores only a HandlerTable.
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
            
            public ListenerEntry5Args(HandlerTable table)
            {
                this.target = new WeakReference((object)table);
                this.Keys = new LinkedList<ulong>();
            }
        }
        
        /// <summary>
        /// Entries are appended at the end and removed from any position, so each walk can unlink a
        /// node and keep going from its successor.
        /// </summary>
        private LinkedList<WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args> entries = new LinkedList<WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args>();
        
        private SpinLock spinLock = new SpinLock();
        
        private WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args GetOrAddEntry(HandlerTable table)
        {
            LinkedListNode<WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args> node = this.entries.First;
            while (node != null)
            {
                HandlerTable current = node.Value.Target;
                if (current == null)
                {
                    // The successor is saved before Remove, because a removed node's Next no
                    // longer leads into this list.
                    LinkedListNode<WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args> next = node.Next;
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

            WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args entry = new WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args(table);
            this.entries.AddLast(entry);
            return entry;
        }
        
        /// <summary>
        /// Each call appends one key. If h is subscribed with table A and then h2 with A, A's entry
        /// holds h's key before h2's, and Raise calls h before h2.
        /// </summary>
        public void Subscribe(Action<T1, T2, T3, T4, T5> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args entry = this.GetOrAddEntry(table);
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
        /// Tables are compared by reference, and only the first live entry for table is used.
        /// </summary>
        public void Unsubscribe(Action<T1, T2, T3, T4, T5> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args> next = node.Next;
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

                // Dead entries met on the way stay removed even though the call throws.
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
        /// With no subscriptions the list is empty and nothing is called, but the lock is still
        /// taken and released.
        /// </summary>
        public void Raise(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub5Args<T1, T2, T3, T4, T5>.ListenerEntry5Args> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Resolve's result is cast to Action<T1, T2, T3, T4, T5>; a delegate of
                        // another type throws InvalidCastException and ends the walk.
                        foreach (ulong key in node.Value.Keys)
                        {
                            ((Action<T1, T2, T3, T4, T5>)current.Resolve(key))(arg1, arg2, arg3, arg4, arg5);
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
