/*
 * Declares a holder of a selected Model filter set type, with a Modified event.
 */
namespace IxvalinFilters
{
    using System;

    internal interface IFilterSetItem
    {
        IXVALIN.Filters.Model.FilterSetTypes SelectedFilterSet { get; set; }
        event Action Modified;
    }
}
