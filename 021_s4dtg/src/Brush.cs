namespace s4dtg
{
    /// <summary>
    /// A corner, edge middle or the centre of a view (020's PlotViewport: where the world bounds sit in
    /// the pixel area, and which corner is the pixel origin).
    /// </summary>
    public enum Brush
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        Center,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }
}
