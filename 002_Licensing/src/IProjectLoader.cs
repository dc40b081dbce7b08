/*
 * Creates a processing module for a unit manager.
 */
namespace Licensing
{
    internal interface IProjectLoader
    {
        IProcessingModule CreateProcessingModule(Measurement.IUnitManager sink);
    }
}
