namespace App.Rendering {
using System;
using System.Collections.Generic;

using Math2;
using Shapes;

using Model;

/// <summary>
/// Set of tools that can be activated. It raises Activated and Deactivated only on actual
/// membership changes.
/// </summary>
public class SelectionSet : ITool
{
    private Action<Model.ToolInfo> activated;
    private Action<Model.ToolInfo> deactivated;

    /// <summary>
    /// Subscriptions use a compare-exchange loop, so concurrent subscribers are not lost. The same
    /// pattern is used for Deactivated.
    /// </summary>
    public event Action<Model.ToolInfo> Activated
    {
        add
        {
            Action<Model.ToolInfo> current;
    
            Action<Model.ToolInfo> previous;
            Action<Model.ToolInfo> updated;
    
            current = activated;
            do
            {
                previous = current;
                updated = (Action<Model.ToolInfo>)Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref activated, updated, previous);
            
            } while (current != previous);
        }
        remove
        {
            Action<Model.ToolInfo> current;
    
            Action<Model.ToolInfo> previous;
            Action<Model.ToolInfo> updated;
    
            current = activated;
            do
            {
                previous = current;
                updated = (Action<Model.ToolInfo>)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref activated, updated, previous);
            
            } while (current != previous);
        }
    }
    public event Action<Model.ToolInfo> Deactivated
    {
        add
        {
            Action<Model.ToolInfo> current;
    
            Action<Model.ToolInfo> previous;
            Action<Model.ToolInfo> updated;
    
            current = deactivated;
            do
            {
                previous = current;
                updated = (Action<Model.ToolInfo>)Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref deactivated, updated, previous);
            
            } while (current != previous);
        }
        remove
        {
            Action<Model.ToolInfo> current;
    
            Action<Model.ToolInfo> previous;
            Action<Model.ToolInfo> updated;
    
            current = deactivated;
            do
            {
                previous = current;
                updated = (Action<Model.ToolInfo>)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref deactivated, updated, previous);
            
            } while (current != previous);
        }
    }

    public Boolean TryActivate(Model.ToolInfo tool)
    {
        // Only reports membership. It neither adds the tool nor raises Activated.
        return tools.Contains(tool);
    }

    internal void Add(Model.ToolInfo tool)
    {
        // Adding a tool that is already present does nothing and raises no second Activated event.
        if (!(tools.Contains(tool)))
        {
            tools.Add(tool);
            OnActivated(tool);
        }
    }

    internal void Remove(Model.ToolInfo tool)
    {
        // Removing a tool that is absent does nothing, so Deactivated fires once per removal of a
        // present tool.
        if (tools.Contains(tool))
        {
            tools.Remove(tool);
            OnDeactivated(tool);
        }
    }

    private void OnActivated(Model.ToolInfo tool)
    {
        Action<Model.ToolInfo> handler;
        // The handler is copied to a local first, so an unsubscription on another thread between
        // the null check and the call cannot cause a null invocation.
        handler = this.activated;
        if (handler != null)
            handler(tool);
    }

    private void OnDeactivated(Model.ToolInfo tool)
    {
        Action<Model.ToolInfo> handler;
        handler = this.deactivated;
        if (handler != null)
            handler(tool);
    }

    private readonly HashSet<Model.ToolInfo> tools = new HashSet<Model.ToolInfo>();
}
}
