/*
 * Declares a filter controller: the selected set, the active filter and a read-only filter list.
 * SetFilters replaces the list and Shift takes an integer offset. It also carries two lift
 * counters and lift values, with events for changes and lift requests.
 */
namespace IxvalinFilters
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal interface IFilterController
    {
        IFilterSetItem SelectedSet { get; }
        IFilterItem ActiveFilter { get; }
        IReadOnlyList<IFilterItem> Filters { get; }
        event Action Changed;
        void SetFilters(IEnumerable<IFilterItem> filters);
        void Shift(int offset);
        int LowFrequencyLiftCounter { get; set; }
        int HighFrequencyLiftCounter { get; set; }
        event Action LiftUpRequested;
        event Action LiftDownRequested;
        /// <summary>
        /// The list is exposed as read-only, so consumers replace it by assigning a whole new list
        /// rather than editing it in place.
        /// </summary>
        IReadOnlyList<int> LiftValues { get; set; }
        event Action CounterChanged;
    }
}
