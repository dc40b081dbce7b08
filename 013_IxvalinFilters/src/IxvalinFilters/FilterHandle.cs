namespace IxvalinFilters
{
    using System;

    /// <summary>
    /// A high-frequency filter's presenter, made by IFilterCreator; View is the view it fills in.
    /// </summary>
    internal interface FilterHandle : IDisposable
    {
        object View { get; }
    }
}
