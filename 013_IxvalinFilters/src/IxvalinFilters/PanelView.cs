namespace IxvalinFilters
{
    using System;

    /// <summary>
    /// A controller bound to the filter panel by IViewBuilder; dispose it to detach its handlers.
    /// </summary>
    internal interface PanelView : IDisposable
    {
    }
}
