namespace s4dtd
{
    #region Using Directives

    using S4.Core;
    using s4dtg;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Receives handle interactions (002's tools, 020's EditToolBase); every point passed in is
    /// already in the node's local coordinates.
    /// </summary>
    public interface ICellBehavior
    {
        ObjectId Context { get; }

        Curve Frame { get; }

        ICollection<ActionButton> EditModes { get; }

        ChangeLogBase Session { get; }

        void OnPressed(ObjectId handle, Point2D point);
        void OnReleased(ObjectId handle, Point2D point);
        void OnEntered(ObjectId handle, Point2D point);
        void OnMoved(ObjectId handle, Point2D point);
        void OnLeft(ObjectId handle, Point2D point);
        void OnDragStarted(ObjectId handle, Point2D point);
        void OnDragged(ObjectId handle, Point2D point);
        void OnDragEnded(ObjectId handle, Point2D point);
        void OnActivated(ObjectId handle);
    }
}
