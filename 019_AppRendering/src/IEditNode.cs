namespace App.Rendering
{
    #region Using Directives

    using Math2;
    using Shapes;
    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// An editable shape in a tree; Depth orders picking, higher being on top.
    /// </summary>
    public interface IEditNode
    {
        Handle Id { get; }

        Int32 Depth { get; }

        Boolean IsLocked { get; }

        ICollection<IEditTarget> Targets { get; }

        Reachability Shape { get; }

        ICollection<IEditNode> Children { get; }

        #region Events

        event Action<IEditNode> Created;
        event Action<IEditNode> Moving;
        event Action<IEditNode> Moved;
        event Action<IEditNode> Resizing;
        event Action<IEditNode> Resized;
        event Action<IEditNode, ICollection<IEditNode>> ChildrenAdded;
        event Action<IEditNode, ICollection<IEditNode>> ChildrenRemoved;

        #endregion
    }
}
