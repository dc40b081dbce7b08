namespace s4sisigui
{
    /// <summary>
    /// The map position calculator factory a sound source hands on to its optimiser's calculator set
    /// (ExternalSourceAdapter, CalculatorSet). Nothing calls a member of it.
    /// </summary>
    public class MapPositionCalculatorFactory : IMapPositionCalculatorFactory
    {
    }
}
