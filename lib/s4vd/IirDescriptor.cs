namespace s4vd
{
    /// <summary>
    /// An IIR block of a channel; the Armonia driver describes none.
    /// </summary>
    public class IirDescriptor
    {
    }
}
