using System.Collections.Generic;
using S4.Core;

namespace s4dtd
{
    /// <summary>
    /// The tool tree of a 2-D view (s4dtd.VisualCollection): its nodes, the levels that take input,
    /// and the view's keys.
    /// </summary>
    public interface IVisualCollection
    {
        /// <summary>Whether any tool takes input.</summary>
        bool IsEnabled { get; set; }

        /// <summary>The node levels whose tools take input.</summary>
        SortedSet<int> SelectedIndices { get; }

        IGridContext Context { get; }

        void SelectIndex(int level);

        void DeselectIndex(int level);

        /// <summary>Adds nodes with their subtrees.</summary>
        void AddNodes(IEnumerable<IGridNode> nodes);

        /// <summary>Removes nodes, by id, with their subtrees.</summary>
        void RemoveNodes(IEnumerable<ObjectId> ids);
    }
}
