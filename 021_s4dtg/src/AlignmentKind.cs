namespace s4dtg
{
    /// <summary>
    /// How a view fits its world bounds into the pixel area (020's PlotViewport).
    /// </summary>
    public enum AlignmentKind
    {
        None,
        Stretch,
        Uniform,
        UniformToFill,
        UniformToWidth,
        UniformToHeight,
        FixedHorizontal,
        FixedVertical,
    }
}
