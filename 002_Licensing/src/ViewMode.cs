namespace Licensing
{
    /// <summary>
    /// Five view directions; Top is zero and so is the default.
    /// </summary>
    internal enum ViewMode
    {
        Top,
        Front,
        Side,
        Perspective,
        Custom
    }
}
