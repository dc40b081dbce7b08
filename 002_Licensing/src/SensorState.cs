/*
 * Grid type for ISensorReader: linear, logarithmic or polar; Linear is zero.
 */
namespace Licensing
{
    internal enum SensorState
    {
        Linear,
        Logarithmic,
        Polar
    }
}
