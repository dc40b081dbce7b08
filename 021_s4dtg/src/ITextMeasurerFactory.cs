namespace s4dtg
{
    /// <summary>
    /// Makes text measurers (022's TextMeasurerFactory).
    /// </summary>
    public interface ITextMeasurerFactory
    {
        IBoundsSource CreateMeasurer();
    }
}
