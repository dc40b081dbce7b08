/*
 * Keeps a set of KeyCode values and announces changes to it. Add raises Activated only when the
 * value was absent, and Remove raises Deactivated only when it was present, so repeated calls
 * raise nothing. TryActivate only reports membership and changes nothing. Both events keep their
 * subscriber lists with lock-free compare-and-swap loops. Handlers run synchronously inside Add or
 * Remove, after the set has changed.
 */
namespace s4dtd {
using System;
using System.Collections.Generic;
using s4dtg;

public class SelectionSet : IGridContext
{
    private Action<KeyCode> activated;
    private Action<KeyCode> deactivated;

    public event Action<KeyCode> Activated
    {
        add
        {
            Action<KeyCode> current;
    
            Action<KeyCode> previous;
            Action<KeyCode> updated;
    
            current = activated;
            // If another thread swaps the list between the read and CompareExchange, the returned
            // value differs from the list read, and the loop rebuilds the delegate from it.
            do
            {
                previous = current;
                updated = (Action<KeyCode>)Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref activated, updated, previous);
            
            } while (current != previous);
        }
        remove
        {
            Action<KeyCode> current;
    
            Action<KeyCode> previous;
            Action<KeyCode> updated;
    
            current = activated;
            do
            {
                previous = current;
                updated = (Action<KeyCode>)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref activated, updated, previous);
            
            } while (current != previous);
        }
    }
    public event Action<KeyCode> Deactivated
    {
        add
        {
            Action<KeyCode> current;
    
            Action<KeyCode> previous;
            Action<KeyCode> updated;
    
            current = deactivated;
            do
            {
                previous = current;
                updated = (Action<KeyCode>)Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref deactivated, updated, previous);
            
            } while (current != previous);
        }
        remove
        {
            Action<KeyCode> current;
    
            Action<KeyCode> previous;
            Action<KeyCode> updated;
    
            current = deactivated;
            do
            {
                previous = current;
                updated = (Action<KeyCode>)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref deactivated, updated, previous);
            
            } while (current != previous);
        }
    }

    public Boolean TryActivate(KeyCode tool)
    {
        return tools.Contains(tool);
    }

    internal void Add(KeyCode tool)
    {
        if (!(tools.Contains(tool)))
        {
            // The tool is added before the event fires, so a handler that calls TryActivate with
            // it gets true. In Remove, the handler gets false instead.
            tools.Add(tool);
            OnActivated(tool);
        }
    }

    internal void Remove(KeyCode tool)
    {
        if (tools.Contains(tool))
        {
            tools.Remove(tool);
            OnDeactivated(tool);
        }
    }

    private void OnActivated(KeyCode tool)
    {
        Action<KeyCode> handler;
        // Copying to a local means that a handler unsubscribed on another thread between the null
        // check and the call cannot turn the call into a null invocation.
        handler = this.activated;
        if (handler != null)
            handler(tool);
    }

    private void OnDeactivated(KeyCode tool)
    {
        Action<KeyCode> handler;
        handler = this.deactivated;
        if (handler != null)
            handler(tool);
    }

    /// <summary>
    /// As a field initializer, the set exists before any constructor body runs, even though it is
    /// declared last.
    /// </summary>
    private readonly HashSet<KeyCode> tools = new HashSet<KeyCode>();
}
}
