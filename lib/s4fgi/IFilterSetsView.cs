using System;

namespace s4fgi
{
    public interface IFilterSetsView
    {
        event Action NewOptimizationRequested;
        event Action<ulong> FilterSetRemoveRequested;
        event Action<ulong> FilterSetTransmitted;
        event Action ExportCurrentFiltersRequested;
        event Action<FilterSetSelectionMode> SelectionModeChanged;
        event Action<string> FilterSetExportRequested;
        object GetUserInterface();
        System.Collections.Generic.IList<Tuple<ulong, string>> FilterSets { get; set; }
        ulong SelectedSet { get; set; }
        bool FilterExportEnabled { get; set; }
        FilterSetSelectionMode SelectionMode { get; set; }
    }
}
