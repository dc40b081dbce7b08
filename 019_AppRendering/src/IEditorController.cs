namespace App.Rendering
{
    #region Using Directives

    using Math2;
    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Public editor surface for selection, snapping, nodes and tools.
    /// </summary>
    public interface IEditorController
    {
        void SelectIndex(Int32 id);

        void DeselectIndex(Int32 id);

        Boolean SnapEnabled { get; set; }

        SortedSet<Int32> SelectedIds { get; }

        void AddNodes(IEnumerable<IEditNode> nodes);

        void RemoveNodeIds(IEnumerable<Handle> ids);

        ITool Tools { get; }
    }
}
