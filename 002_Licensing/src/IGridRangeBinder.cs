namespace Licensing
{
    /// <summary>
    /// Keeps the grid's required ranges and spacings in step with the cell size and the visible
    /// bounds (SpacingRangeBinder); the grid content takes one so that it is made and kept.
    /// </summary>
    internal interface IGridRangeBinder
    {
    }
}
