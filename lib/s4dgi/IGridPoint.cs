namespace s4dgi
{
    /// <summary>
    /// A point on the pixel grid.
    /// </summary>
    public interface IGridPoint
    {
        int X { get; }

        int Y { get; }
    }
}
