using System;
using System.Drawing;

using Geometry;

using s4dtg;

using S4.Core;

namespace ChartEditor
{
    /// <summary>Interface <c>IVisualObject</c>.</summary>
    public interface IVisualObject
    {
        /// <summary>
        /// Takes integer coordinates; Left and Top report the resulting position.
        /// </summary>
        void MoveTo(
            int x,
            int y
        );

        int Left { get; }

        int Top { get; }

        Color Tint { get; set; }

        event Action Clicked;

        /// <summary>
        /// Passes the pointer info together with the id of the object under it.
        /// </summary>
        event Action<PointerInfo, EditState> PointerEntered;

        event Action<Figure> Selected;

        /// <summary>
        /// Dragged, Dropped and Resized carry the drag info with the figure involved.
        /// </summary>
        event Action<DragInfo, Figure> Dragged;

        event Action<DragInfo, Figure> Dropped;

        event Action<Figure> Focused;

        event Action<DragInfo, Figure> Resized;

        event Action Invalidated;

        event Action<ChildNode> ChildAdded;

        event Action<ChildNode> ChildRemoved;

        void Attach(
            Gesture gesture
        );

        /// <summary>
        /// Hands a pointer event to the object along with the change log that records edits.
        /// </summary>
        void Route(
            PointerInfo pointer,
            ChangeLogBase log
        );

        void Redraw();

        bool IsVisible { get; set; }

        bool IsEnabled { get; set; }

        /// <summary>
        /// Returns an untyped object; callers must know its type to use it.
        /// </summary>
        object CreateSnapshot();

        bool IsSelected { get; set; }

        int ZOrder { get; set; }

    }

}
