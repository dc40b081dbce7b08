/*
 * Exposes the host unit manager from the Measurement namespace.
 */
namespace Licensing
{
    internal interface IDeviceSource
    {
        Measurement.IUnitManager Host { get; }
    }
}
