namespace s4sisigui
{
    /// <summary>
    /// The passed calculator factory of an optimiser's calculator sets. Nothing calls a member of it.
    /// </summary>
    public class PassedCalculatorFactory : IPassedCalculatorFactory
    {
    }
}
