/*
 * Supplies an IFilterPanel with fixed sample data rather than live state. It holds one
 * low-frequency filter view, created when its field is initialized, and three high-frequency views
 * that the constructor adds. All four are StubFilterView instances that hold their option lists
 * and current selections. The lift flags are plain stored booleans, and the lift counters are
 * constants. Of the data shown, only the high-frequency collection notifies bound views when its
 * contents change.
 */
using IXVALIN.Filters.Gui.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxvalinFilters
{
    partial class FilterSetViewModel : IFilterPanel
    {
        public object DataContext
        {
            get { return view; }
        }
        readonly object view;

        public FilterSetTypes ActiveFilterSet
        {
            get; set;
        }

        public event Action Refreshed;
        public event Action FilterSetChanged;
        public event Action LowFrequencyChanged;
        public event Action HighFrequencyChanged;

        /// <summary>
        /// Each of the four lift-enabled flags only stores and returns its field, so setting one
        /// raises no change notification or event.
        /// </summary>
        public bool LowFrequencyLiftUpEnabled
        {
            get
            {
                return lowFrequencyLiftUpEnabled;
            }
            set
            {
                lowFrequencyLiftUpEnabled = value;
            }
        }


        bool lowFrequencyLiftUpEnabled;

        public bool LowFrequencyLiftDownEnabled
        {
            get
            {
                return lowFrequencyLiftDownEnabled;
            }
            set
            {
                lowFrequencyLiftDownEnabled = value;
            }
        }
        bool lowFrequencyLiftDownEnabled;

        public bool HighFrequencyLiftUpEnabled
        {
            get
            {
                return highFrequencyLiftUpEnabled;
            }
            set
            {
                highFrequencyLiftUpEnabled = value;
            }
        }
        bool highFrequencyLiftUpEnabled;

        public bool HighFrequencyLiftDownEnabled
        {
            get
            {
                return highFrequencyLiftDownEnabled;
            }
            set
            {
                highFrequencyLiftDownEnabled = value;
            }
        }
        bool highFrequencyLiftDownEnabled;

        /// <summary>
        /// Both counters return constants (5 here, 20 for high frequency), and their setters
        /// discard the assigned value, so a two-way binding that writes 7 reads back 5.
        /// </summary>
        public int LowFrequencyLiftCounter
        {
            get
            {
                return 5;
            }
            set
            { }
        }
        public int HighFrequencyLiftCounter
        {
            get
            {
                return 20;
            }
            set
            { }
        }

        public IFilterView LowFrequencyFilterView
        {
            get
            {
                return fV_lf;
            }
        }

        /// <summary>
        /// The Rdnet list is kept exactly as given, so "low2" is offered twice, with "low1" as the
        /// current Name and "F" as the current Description.
        /// </summary>
        readonly IFilterView fV_lf = new StubFilterView(new[] { "low1", "low2", "low2" }, new[] { "E", "F" }, "low1", "F");

        public ObservableCollection<IFilterView> HighFrequencyFilterViews
        {
            get
            {
                return highFrequencyFilterViews;
            }
        }
        /// <summary>
        /// An ObservableCollection raises collection-change notifications on Add and Remove, so a
        /// bound list updates as the constructor fills it.
        /// </summary>
        ObservableCollection<IFilterView> highFrequencyFilterViews
            = new ObservableCollection<IFilterView>();


        /// <summary>
        /// Views are added in the order FV2, FV3, FV1, so index 0 holds the view named "2" with
        /// four Rdnet and three Local options, not FV1.
        /// </summary>
        public FilterSetViewModel()
        {
            var FV2 = new StubFilterView(new[] { "1", "2", "3", "4" }, new[] { "A", "B", "C" }, "2", "B");
            var FV3 = new StubFilterView(new[] { "1", "2", "3", "4", "5" }, new[] { "A", "B", "C", "D" }, "3", "C");
            var FV1 = new StubFilterView(new[] { "1", "2", "3" }, new[] { "A", "B" }, "1", "A");
            HighFrequencyFilterViews.Add(FV2);
            HighFrequencyFilterViews.Add(FV3);
            HighFrequencyFilterViews.Add(FV1);
        }

        #region Events

        public event Action Updated;

        #endregion Events

        /// <summary>
        /// Each stub keeps the two option lists it receives and takes its Name and Description from
        /// the last two constructor arguments. For FV2, Name is "2" and Description is "B", each a
        /// member of its Rdnet and Local list respectively.
        /// </summary>
        private class StubFilterView : IFilterView
        {
            public StubFilterView(IEnumerable<string> availableRdnet, IEnumerable<string> availableLocal, string name, string description)
            {
                AvailableFiltersRdnet = availableRdnet;
                AvailableFiltersLocal = availableLocal;
                Name = name;
                Description = description;
            }

            public object DataContext
            {
                get { return dataContext; }
            }
            readonly object dataContext;

            public FilterSetTypes ActiveFilterSet
            { get; set; }

            public string Name
            {
                get
                {
                    // Name is stored in the field for the active Rdnet filter, and Description in
                    // the field for the active Local filter. Setting either one only replaces the
                    // stored string and raises neither ValueChanged nor Removed.
                    return activeFilterRdnetToBindTo;
                }
                set
                {
                    activeFilterRdnetToBindTo = value;
                }
            }
            string activeFilterRdnetToBindTo;

            public string Description
            {
                get
                {
                    return activeFilterLocalToBindTo;
                }
                set
                {
                    activeFilterLocalToBindTo = value;
                }
            }
            string activeFilterLocalToBindTo;

            public IEnumerable<string> AvailableFiltersRdnet
            { get; set; }

            public IEnumerable<string> AvailableFiltersLocal
            { get; set; }


            public event Action ValueChanged;
            public event Action Removed;
        }
    }
}
