/*
 * Declares a filter item with a settable label and a Changed event.
 */
namespace IxvalinFilters
{
    using System;

    internal interface IFilterItem
    {
        string Label { get; set; }
        event Action Changed;
    }
}
