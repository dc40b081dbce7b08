using System.Windows.Forms;
using s4dtg;

namespace BRASATRA.Drawing.TwoD.WinFormsGui
{
    /// <summary>
    /// The Windows Forms cursor for the pointer shape a 2-D view shows (022's Visualizer2DControl).
    /// </summary>
    public static class CursorConverter
    {
        public static Cursor KnownConvertToSystemCursor(CursorType cursorType)
        {
            switch (cursorType)
            {
                case CursorType.Hand:
                case CursorType.OpenHand:
                case CursorType.ClosedHand:
                    return Cursors.Hand;
                case CursorType.Crystal:
                case CursorType.Snapping:
                    return Cursors.Cross;
                case CursorType.SizeAll:
                    return Cursors.SizeAll;
                case CursorType.SizeWE:
                case CursorType.Direction0:
                    return Cursors.SizeWE;
                case CursorType.SizeNS:
                case CursorType.Direction90:
                    return Cursors.SizeNS;
                case CursorType.SizeNWSE:
                case CursorType.Direction135:
                    return Cursors.SizeNWSE;
                case CursorType.SizeNESW:
                case CursorType.Direction45:
                    return Cursors.SizeNESW;
                case CursorType.NotAllowed:
                    return Cursors.No;
                default:
                    return Cursors.Default;
            }
        }
    }
}
