/*
 * Declares two read-only sequences of FilterDefinition, one for Rdnet filters and one for Local
 * filters, matching the two FilterSetTypes members.
 */
namespace IxvalinFilters
{
    using System.Collections;
    using System.Collections.Generic;
    using IXVALIN.Filters.Gui.Interfaces;
    using IXVALIN.Filters.Model;

    internal interface IFilterSource
    {
        IEnumerable<FilterDefinition> RdnetFilters { get; }
        IEnumerable<FilterDefinition> LocalFilters { get; }
    }
}
