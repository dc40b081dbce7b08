/*
 * Holds the state a filter set exposes for preview: a label item, a growing list of filter items,
 * a filter-set type selection, two lift counters and a list of lift values. Each mutation raises
 * an event: Changed for the item list, LiftUpRequested and LiftDownRequested for the two counters,
 * and CounterChanged for LiftValues.
 */
using IXVALIN.Filters.Gui.Interfaces;
using IXVALIN.Filters.Model;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IxvalinFilters
{
    /// <summary>
    /// This class only holds basic properties that every filter data has, so that the
    /// main application can use this object for preview purposes.
    /// </summary>
    internal class FilterSetModel : IFilterController
    {
        #region members

        /// <summary>
        /// Filters returns this same list, so readers see later SetFilters and Shift changes.
        /// </summary>
        private readonly List<IFilterItem> _filterData = new List<IFilterItem>();

        #endregion members

        #region ctor

        public FilterSetModel(string label)
        {
            // The label becomes the initial Label of a NamedFilterModel, which raises its own
            // Changed on later edits.
            _activeFilter = new NamedFilterModel(label);
        }

        #endregion ctor

        #region properties

        public IFilterSetItem SelectedSet { get { return _selectedSet; } }

        public IFilterItem ActiveFilter { get { return _activeFilter; } }

        public IReadOnlyList<IFilterItem> Filters { get { return _filterData; } }

        #endregion properties

        #region events

        public event Action Changed;

        #endregion events

        #region operations

        public void SetFilters(IEnumerable<IFilterItem> filterData)
        {
            // Appends to the existing items rather than replacing them.
            _filterData.AddRange(filterData);

            //Invoke
            Geometry.DelegateExtensions.InvokeIfSetNoArgs(Changed);
        }

        public void Shift(int count)
        {
            // Removes the last count items; with 5 items, Shift(2) removes indices 3 and 4. Zero
            // removes nothing but still raises Changed, and a count above Count or below zero
            // makes RemoveRange throw ArgumentOutOfRangeException.
            _filterData.RemoveRange(_filterData.Count - count, count);

            //Invoke
            Geometry.DelegateExtensions.InvokeIfSetNoArgs(Changed);
        }

        private int _lowFrequencyLiftCounter;
        private int _highFrequencyLiftCounter;
        private readonly IFilterItem _activeFilter;
        /// <summary>
        /// Starts at the enum's default value and is never replaced.
        /// </summary>
        private readonly IFilterSetItem _selectedSet = new FilterSetTypeModel();
        private IReadOnlyList<int> _liftValues = new List<int>();

        public int LowFrequencyLiftCounter
        {
            get { return _lowFrequencyLiftCounter; }
            set
            {
                // Raises LiftUpRequested only on a real change; the high-frequency counter does
                // the same with LiftDownRequested.
                if(_lowFrequencyLiftCounter != value)
                {
                    _lowFrequencyLiftCounter = value;

                    Geometry.DelegateExtensions.InvokeIfSetNoArgs(LiftUpRequested);
                }
            }
        }

        public int HighFrequencyLiftCounter
        {
            get { return _highFrequencyLiftCounter; }
            set
            {
                if (_highFrequencyLiftCounter != value)
                {
                    _highFrequencyLiftCounter = value;

                    Geometry.DelegateExtensions.InvokeIfSetNoArgs(LiftDownRequested);
                }
            }
        }

        public event Action LiftUpRequested;
        public event Action LiftDownRequested;

        public IReadOnlyList<int> LiftValues
        {
            get { return _liftValues; }
            set
            {
                // Unlike the counters, this raises CounterChanged on every set, even when the same
                // list is assigned.
                _liftValues = value;

                Geometry.DelegateExtensions.InvokeIfSetNoArgs(CounterChanged);
            }
        }

        public event Action CounterChanged;

        #endregion operations
    }
}
