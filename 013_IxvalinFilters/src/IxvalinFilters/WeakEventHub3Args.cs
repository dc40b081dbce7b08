/*
 * Forwards four arguments to handlers registered per HandlerTable. The hub's list pairs each
 * table, held only weakly, with the keys produced at subscription. Raise asks each live table to
 * Resolve those keys and calls the results as Action<T1, T2, T3, T4>. Subscribe, Unsubscribe and
 * Raise serialise on one SpinLock, and each removes entries for garbage-collected tables as it
 * walks past them.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxvalinFilters
{
    public class WeakEventHub3Args<T1, T2, T3>
    {
        private sealed class ListenerEntry3Args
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
            
            public ListenerEntry3Args(HandlerTable table)
            {
                this.target = new WeakReference((object)table);
                this.Keys = new LinkedList<ulong>();
            }
        }
        
        private LinkedList<WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args> entries = new LinkedList<WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args>();
        
        private SpinLock spinLock = new SpinLock();
        
        private WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args GetOrAddEntry(HandlerTable table)
        {
            LinkedListNode<WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args> node = this.entries.First;
            while (node != null)
            {
                HandlerTable current = node.Value.Target;
                if (current == null)
                {
                    LinkedListNode<WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args> next = node.Next;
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

            WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args entry = new WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args(table);
            this.entries.AddLast(entry);
            return entry;
        }
        
        public void Subscribe(Action<T1, T2, T3> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args entry = this.GetOrAddEntry(table);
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
        
        public void Unsubscribe(Action<T1, T2, T3> handler, HandlerTable table)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args> next = node.Next;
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
        
        public void Raise(T1 arg1, T2 arg2, T3 arg3)
        {
            bool lockTaken = false;
            try
            {
                this.spinLock.Enter(ref lockTaken);
                LinkedListNode<WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args> node = this.entries.First;
                while (node != null)
                {
                    HandlerTable current = node.Value.Target;
                    if (current == null)
                    {
                        LinkedListNode<WeakEventHub3Args<T1, T2, T3>.ListenerEntry3Args> next = node.Next;
                        this.entries.Remove(node);
                        node = next;
                    }
                    else
                    {
                        foreach (ulong key in node.Value.Keys)
                        {
                            ((Action<T1, T2, T3>)current.Resolve(key))(arg1, arg2, arg3);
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
