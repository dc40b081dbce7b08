/*
 * Contract for a tree node that reports its child types and its children, and raises events when
 * children are added or removed or when a child's property changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Agents
{
    /// <summary>
    /// Passes the type, the node and the change arguments together. The NodeChangedHandler below
    /// passes the parent and the affected nodes as a batch.
    /// </summary>
    public delegate void NodePropertyChangedHandler(Type type, INodeObservable node, PropertyChangedEventArgs args);
    public delegate void NodeChangedHandler(INodeObservable parent, IEnumerable<INodeObservable> nodes);

    public interface INodeObservable
    {
        IEnumerable<Type> GetChildTypes();
        IEnumerable<INodeObservable> GetChildren();

        event NodeChangedHandler ChildAdded;
        event NodeChangedHandler ChildRemoved;
        event NodePropertyChangedHandler ChildPropertyChanged;
    }
}
