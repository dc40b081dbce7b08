/*
 * Auto-size mode of ISensorReader's grid; Fit is zero and so is the default.
 */
namespace Licensing
{
    internal enum SensorMode
    {
        Fit,
        Fixed
    }
}
