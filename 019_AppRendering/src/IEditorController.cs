namespace s4dtd
{
    #region Using Directives

    using S4.Core;
    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Public editor surface for selection, snapping, nodes and tools.
    /// </summary>
    public interface IVisualCollection
    {
        void SelectIndex(Int32 id);

        void DeselectIndex(Int32 id);

        /// <summary>Targets of every depth can be picked, not only those of the selected ones.</summary>
        Boolean IsEnabled { get; set; }

        SortedSet<Int32> SelectedIndices { get; }

        void AddNodes(IEnumerable<IGridNode> nodes);

        void RemoveNodes(IEnumerable<ObjectId> ids);

        IGridContext Context { get; }
    }
}
