/*
 * Delivers a single argument of type T to handlers grouped per HandlerTable, holding each table
 * weakly so that subscribing through this hub does not keep it alive. On Subscribe, a table's
 * entry is found or created under the lock. On Raise, the entry's keys are resolved back through
 * the table and invoked in order. Unsubscribe removes one key, and removes the entry once it is
 * empty. Collected tables are cleaned out lazily by whichever method next walks the list.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxvalinFilters
{
    public class WeakEventHub1Arg<T>
    {
        /// <summary>
        /// The hub stores no delegate here: only the table reference and the keys handed to it, in
        /// the order they were subscribed.
        /// </summary>
        private sealed class ListenerEntry1Arg
        {
            private WeakReference target;
            private LinkedList<ulong> keys;
            
            public HandlerTable Target
            {
                get
                {
                    // Null once the table is collected. Each caller copies it into a local, which
                    // keeps the table reachable for the rest of that step.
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
            
            public ListenerEntry1Arg(HandlerTable table)
            {
                this.target = new WeakReference((object)table);
                this.Keys = new LinkedList<ulong>();
            }
        }
        
        /// <summary>
        /// Its order is the order in which tables first subscribed, and Raise visits tables in that
        /// order.
        /// </summary>
        private LinkedList<WeakEventHub1Arg<T>.ListenerEntry1Arg> entries = new LinkedList<WeakEventHub1Arg<T>.ListenerEntry1Arg>();
        
        private SpinLock spinLock = new SpinLock();
        
        private WeakEventHub1Arg<T>.ListenerEntry1Arg GetOrAddEntry(HandlerTable table)
        {
            LinkedListNode<WeakEventHub1Arg<T>.ListenerEntry1Arg> node = this.entries.First;
            while (node != null)
            {
                HandlerTable current = node.Value.Target;
                if (current == null)
                {
                    LinkedListNode<WeakEventHub1Arg<T>.ListenerEntry1Arg> next = node.Next;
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

            WeakEventHub1Arg<T>.ListenerEntry1Arg entry = new WeakEventHub1Arg<T>.ListenerEntry1Arg(table);
            this.entries.AddLast(entry);
            return entry;
        }
        
        /// <summary>
        /// Subscribing the same handler twice adds two key nodes to the entry, so Raise invokes it
        /// twice.
        /// </summary>
        public void Subscribe(Action<T> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                WeakEventHub1Arg<T>.ListenerEntry1Arg entry = this.GetOrAddEntry(table);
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
        /// Only the first live entry for this table is consulted; the table's Unregister is given
        /// that entry's keys and returns the one to remove.
        /// </summary>
        public void Unsubscribe(Action<T> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub1Arg<T>.ListenerEntry1Arg> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub1Arg<T>.ListenerEntry1Arg> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        if (object.ReferenceEquals((object)current, (object)table))
                        {
                            ulong key = table.Unregister(handler, node.Value.Keys);
                            node.Value.Keys.Remove(key);
                            // An entry left with no keys is dropped now rather than waiting for
                            // its table to be collected.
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
        
        public void Raise(T arg)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub1Arg<T>.ListenerEntry1Arg> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub1Arg<T>.ListenerEntry1Arg> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        // Keys are resolved in subscription order and each result is cast to
                        // Action<T>. An exception from the cast or a handler stops the walk and
                        // leaves through finally, so later handlers do not run for this call.
                        foreach (ulong key in node.Value.Keys)
                        {
                            ((Action<T>)current.Resolve(key))(arg);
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
