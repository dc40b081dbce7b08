namespace s4dtg
{
    /// <summary>
    /// The margins of a page in metres (020's DocumentController, 022's PageRenderer; both read them
    /// as xwlg, xwlh, xwli, xwlj).
    /// </summary>
    public struct RenderStyle
    {
        public RenderStyle(double left, double right, double top, double bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public double Left { get; }

        public double Right { get; }

        public double Top { get; }

        public double Bottom { get; }
    }
}
