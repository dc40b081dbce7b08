namespace Charting
{
    /// <summary>The arrow a SmallButton shows.</summary>
    public enum SmallButtonSymbol
    {
        ArrowDown,
        ArrowUp,
    }
}
