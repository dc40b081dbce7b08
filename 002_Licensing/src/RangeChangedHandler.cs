namespace Licensing
{
    /// <summary>
    /// Delegate that passes a minimum and a maximum as doubles.
    /// </summary>
    internal delegate void RangeChangedHandler(double minimum, double maximum);
}
