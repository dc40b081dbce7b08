namespace s4dtd
{
    #region Using Directives

    using Geometry;
    using S4.Core;
    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// An editable shape in a tree (002's edit nodes, handles and grid cells); Level orders picking, higher being on top.
    /// </summary>
    public interface IGridNode
    {
        ObjectId Id { get; }

        Int32 Level { get; }

        Boolean IsEnabled { get; }

        ICollection<ICellBehavior> Tools { get; }

        LayoutEngine Layout { get; }

        ICollection<IGridNode> Children { get; }

        #region Events

        event Action<IGridNode> Changed;
        event Action<IGridNode> ToolsChanged;
        event Action<IGridNode> EnabledChanged;
        event Action<IGridNode> LevelChanged;
        event Action<IGridNode> Updated;
        event Action<IGridNode, ICollection<IGridNode>> ChildrenAdded;
        event Action<IGridNode, ICollection<IGridNode>> ChildrenRemoved;

        #endregion
    }
}
