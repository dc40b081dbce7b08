namespace Licensing
{
    /// <summary>
    /// Delegate that passes a validity flag and x, y and z coordinates as doubles.
    /// </summary>
    internal delegate void PositionChangedHandler2(bool isValid, double x, double y, double z);
}
