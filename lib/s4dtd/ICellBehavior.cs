using System.Collections.Generic;
using S4.Core;
using s4dtg;

namespace s4dtd
{
    /// <summary>
    /// A behaviour of a 2-D view (002's tools and edit modes; 020's EditToolBase, which calls it
    /// IEditTool): the inputs it answers to, its context menu, where it takes input (Frame), and its
    /// handlers, each given the id of the input's ActionButton and the world point: a click button's
    /// press and release (a wheel notch is a press), the pointer entering, moving over and leaving
    /// it (Hover), a drag's start, steps and end, and a menu entry chosen (OnActivated).
    /// </summary>
    public interface ICellBehavior
    {
        ObjectId Context { get; }

        ICollection<ActionButton> EditModes { get; }

        ChangeLogBase Session { get; }

        Curve Frame { get; }

        void OnPressed(ObjectId state, Point2D position);

        void OnReleased(ObjectId state, Point2D position);

        void OnMoved(ObjectId state, Point2D position);

        void OnDragStarted(ObjectId state, Point2D position);

        void OnDragged(ObjectId state, Point2D position);

        void OnDragEnded(ObjectId state, Point2D position);

        void OnEntered(ObjectId state, Point2D position);

        void OnLeft(ObjectId state, Point2D position);

        void OnActivated(ObjectId state);
    }
}
