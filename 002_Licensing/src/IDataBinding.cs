/*
 * Bound to one canvas item; takes validation issues grouped in a dictionary keyed by canvas item,
 * and raises a parameterless Refreshed event.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    internal interface IDataBinding
    {
        Licensing.ICanvasItem BoundKey { get; }
        event System.Action Refreshed;
        void ShowMessagesByCategory(System.Collections.Generic.Dictionary<Licensing.ICanvasItem, System.Collections.Generic.List<Licensing.ValidationIssue>> messages);
    }
}
