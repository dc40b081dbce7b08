namespace App.Rendering
{
    #region Using Directives

    using Math2;
    using Model;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Receives handle interactions; every point passed in is already in the node's local
    /// coordinates.
    /// </summary>
    public interface IEditTarget
    {
        Handle Id { get; }

        IEditTransform Transform { get; }

        ICollection<Annotation> Handles { get; }

        SelectionInfo CurrentSelection { get; }

        void Attach(Handle handle, Vector point);
        void Hover(Handle handle, Vector point);
        void BeginHandleDrag(Handle handle, Vector point);
        void EndHandleDrag(Handle handle, Vector point);
        void ClearHandle(Handle handle, Vector point);
        void UpdateBounds(Handle handle, Vector point);
        void BeginScale(Handle handle, Vector point);
        void EndScale(Handle handle, Vector point);
        void RemoveFrom(Handle handle);
    }
}
