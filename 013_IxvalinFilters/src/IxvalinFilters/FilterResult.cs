namespace IxvalinFilters
{
    using System;

    /// <summary>
    /// A controller bound to the filter panel by IResultResolver; dispose it to detach its handlers.
    /// </summary>
    internal interface FilterResult : IDisposable
    {
    }
}
