namespace s4fgwi
{
    /// <summary>The screen's resolution against the resolution the layouts were made for.</summary>
    public interface IDisplayMetrics
    {
        float CurrentDpi { get; }
        float DefaultDpi { get; }
    }
}
