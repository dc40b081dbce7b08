namespace s4gco
{
    /// <summary>Where a modal window stood and how large it was.</summary>
    public class WindowPosition
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
