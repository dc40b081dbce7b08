using System;
using System.Collections.Generic;
using Geometry;
using S4.Core;

namespace s4dtd
{
    /// <summary>
    /// A node of a 2-D view's tool tree (002's edit nodes, handles and grid cells): where it stands,
    /// the behaviours that act there, whether and on which level it takes input, and its child nodes.
    /// A VisualCollection gives its tools the view's input.
    /// </summary>
    public interface IGridNode
    {
        ObjectId Id { get; }

        LayoutEngine Layout { get; }

        ICollection<ICellBehavior> Tools { get; }

        bool IsEnabled { get; }

        int Level { get; }

        ICollection<IGridNode> Children { get; }

        /// <summary>It moved or turned.</summary>
        event Action<IGridNode> Changed;

        /// <summary>Its tools changed.</summary>
        event Action<IGridNode> ToolsChanged;

        event Action<IGridNode> EnabledChanged;

        event Action<IGridNode> LevelChanged;

        /// <summary>Anything else about it changed.</summary>
        event Action<IGridNode> Updated;

        /// <summary>Children have joined Children.</summary>
        event Action<IGridNode, ICollection<IGridNode>> ChildrenAdded;

        /// <summary>Children are about to leave Children.</summary>
        event Action<IGridNode, ICollection<IGridNode>> ChildrenRemoved;
    }
}
