namespace s4sisigui
{
    /// <summary>
    /// The margin calculator factory of the dialog calculator set. Nothing calls a member of it.
    /// </summary>
    public class MarginCalculatorFactory
    {
    }
}
