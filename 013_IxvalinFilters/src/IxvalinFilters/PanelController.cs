namespace IxvalinFilters
{
    using System;

    /// <summary>
    /// A controller bound to the filter panel by IPanelMaker; dispose it to detach its handlers.
    /// </summary>
    internal interface PanelController : IDisposable
    {
    }
}
