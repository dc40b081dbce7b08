namespace Licensing
{
    /// <summary>
    /// How an area's target level falls off: by a set decrease per doubling of distance, or by a
    /// set decrease from the front of the area to its back. Stored as its number.
    /// </summary>
    internal enum LevelDecreaseMode
    {
        PerDoublingDistance,
        FrontToBack
    }
}
