using System.Windows.Forms;
using s4dtg;

namespace BRASATRA.Drawing.TwoD.WinFormsGui
{
    /// <summary>
    /// The Windows Forms cursor for a 2-D view's cursor type (022's Visualizer2DControl).
    /// </summary>
    public static class CursorConverter
    {
        public static Cursor KnownConvertToSystemCursor(CursorType cursorType)
        {
            switch (cursorType)
            {
                case CursorType.Hand:
                    return Cursors.Hand;
                case CursorType.Cross:
                    return Cursors.Cross;
                case CursorType.Move:
                    return Cursors.SizeAll;
                case CursorType.SizeWE:
                    return Cursors.SizeWE;
                case CursorType.SizeNS:
                    return Cursors.SizeNS;
                case CursorType.Wait:
                    return Cursors.WaitCursor;
                default:
                    return Cursors.Default;
            }
        }
    }
}
