using System.Windows.Forms;
using s4dtg;

namespace BRASATRA.Drawing.TwoD.WinFormsGui
{
    /// <summary>
    /// The Windows Forms cursor for the pointer shape a 2-D view shows (022's Visualizer2DControl).
    /// </summary>
    public static class CursorConverter
    {
        public static Cursor KnownConvertToSystemCursor(Status cursorType)
        {
            switch (cursorType)
            {
                case Status.Hand:
                case Status.OpenHand:
                case Status.ClosedHand:
                    return Cursors.Hand;
                case Status.Crystal:
                case Status.Snapping:
                    return Cursors.Cross;
                case Status.SizeAll:
                    return Cursors.SizeAll;
                case Status.SizeWE:
                case Status.Direction0:
                    return Cursors.SizeWE;
                case Status.SizeNS:
                case Status.Direction90:
                    return Cursors.SizeNS;
                case Status.SizeNWSE:
                case Status.Direction135:
                    return Cursors.SizeNWSE;
                case Status.SizeNESW:
                case Status.Direction45:
                    return Cursors.SizeNESW;
                case Status.NotAllowed:
                    return Cursors.No;
                default:
                    return Cursors.Default;
            }
        }
    }
}
