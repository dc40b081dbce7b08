namespace Charting
{
    /// <summary>Whether a SmallButton has the standard button frame or none.</summary>
    public enum SmallButtonStyle
    {
        Standard,
        Flat,
    }
}
