using System;
using System.Drawing;

using Geometry;

using s4dtg;

using S4.Core;

using Figure = S4.Core.Point2D;

namespace ChartEditor
{
    /// <summary>Interface <c>IVisualObject</c>.</summary>
    public interface IVisualObject
    {
        /// <summary>
        /// The smallest size of the view in pixels; SizeX and SizeY report its size.
        /// </summary>
        void SetMinimumSize(
            int width,
            int height
        );

        int SizeX { get; }

        int SizeY { get; }

        Color BackgroundColor { get; set; }

        event Action Resized;

        /// <summary>
        /// A context menu entry was clicked: what showed the menu, and the entry's key.
        /// </summary>
        event Action<PointerInfo, ObjectId> MenuItemClicked;

        event Action<Figure> PointerMoved;

        /// <summary>
        /// Pressed, released and wheel events carry the button with the pixel point (origin bottom left).
        /// </summary>
        event Action<EventClickMouseButton, Figure> PointerPressed;

        event Action<EventClickMouseButton, Figure> PointerReleased;

        event Action<Figure> PointerDoubleClicked;

        event Action<EventClickMouseButton, Figure> WheelScrolled;

        event Action PointerLeft;

        event Action<KeyCode> KeyPressed;

        event Action<KeyCode> KeyReleased;

        void SetCursor(
            CursorType cursorType
        );

        /// <summary>
        /// Shows a context menu; a click on an entry comes back through MenuItemClicked.
        /// </summary>
        void ShowContextMenu(
            PointerInfo context,
            ChangeLogBase tree
        );

        void Invalidate();

        bool TransparentBackground { get; set; }

        bool HitTestTransparent { get; set; }

        /// <summary>
        /// Returns an untyped object; callers must know its type to use it.
        /// </summary>
        object GetControl();

        bool AutoRedraw { get; set; }

        int FramesPerSecond { get; set; }

    }

}
