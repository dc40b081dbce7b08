using S4.Core;

namespace s4dtg
{
    /// <summary>
    /// What takes a 2-D view's input (022 calls it MenuContext): the view's session hands it every
    /// pointer, wheel and key event and the view's scale, and shows its context menu.
    /// </summary>
    public interface PointerInfo
    {
        /// <summary>The key the session files it under.</summary>
        ObjectId Context { get; }

        void OnPressed(EventClickMouseButton button);

        void OnReleased(EventClickMouseButton button);

        void OnWheel(EventClickMouseButton button);

        void OnDoubleClicked();

        /// <summary>The pointer moved: to a world point, and to a pixel point (origin bottom left).</summary>
        void OnMoved(Point2D world, Point2D pixel);

        void OnLeft();

        void OnKeyDown(KeyCode key);

        void OnKeyUp(KeyCode key);

        /// <summary>Whether it has a context menu to show at a right-button release.</summary>
        bool TryGetMenu(out ChangeLogBase menu);

        void OnItemClicked(ObjectId item);

        /// <summary>The view's scale changed: pixels per world unit across and up.</summary>
        void OnResized(double horizontal, double vertical);
    }
}
