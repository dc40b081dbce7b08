    /*
     * Exposes four get-only BiDictionary<int, string> properties for Rdnet, Local, high-frequency
     * and low-frequency filters. Callers cannot replace these maps through this interface.
     */
    using IXVALIN.Filters.Gui.Interfaces;
    using IXVALIN.Filters.Model;
    using Geometry;

namespace IxvalinFilters
{
    internal interface IFilterCatalog
    {
        BiDictionary<int, string> RdnetMap { get; }
        BiDictionary<int, string> LocalMap { get; }
        BiDictionary<int, string> HighFrequencyMap { get; }
        BiDictionary<int, string> LowFrequencyMap { get; }
    }
}
