/*
 * Declares the filter panel surface. It holds one low-frequency filter view and an observable
 * collection of high-frequency views, along with the active filter set, Apply, lift-enable flags,
 * lift counters and change events.
 */
namespace IxvalinFilters
{
    using System;
    using System.Collections.ObjectModel;
    using IXVALIN.Filters.Gui.Interfaces;

    public interface IFilterPanel
    {
        object DataContext { get; }
        /// <summary>
        /// This uses the GUI FilterSetTypes, not the Model enum of the same name, so mapping a
        /// Model value onto it needs an explicit cast.
        /// </summary>
        IXVALIN.Filters.Gui.Interfaces.FilterSetTypes ActiveFilterSet { get; set; }
        IFilterView LowFrequencyFilterView { get; }
        /// <summary>
        /// ObservableCollection raises collection-change notifications, so bound WPF lists follow
        /// additions and removals without a manual refresh.
        /// </summary>
        ObservableCollection<IFilterView> HighFrequencyFilterViews { get; }
        void Apply(object parameter);
        /// <summary>
        /// This takes plain objects rather than IFilterView, so an implementation has to cast or
        /// convert each item before adding it to HighFrequencyFilterViews.
        /// </summary>
        void AddHighFrequencyFilterViews(System.Collections.Generic.IEnumerable<object> filterViews);
        /// <summary>
        /// Drops count views from the end of HighFrequencyFilterViews.
        /// </summary>
        void LowFrequencyUpRequested(int count);
        event Action LowFrequencyLiftUpRequested;
        event Action FilterSetTypeChanged;
        event Action FilterSetChanged;
        event Action LowFrequencyChanged;
        event Action HighFrequencyChanged;
        bool LowFrequencyLiftUpEnabled { get; set; }
        bool LowFrequencyLiftDownEnabled { get; set; }
        bool HighFrequencyLiftUpEnabled { get; set; }
        bool HighFrequencyLiftDownEnabled { get; set; }
        int LowFrequencyLiftCounter { get; set; }
        int HighFrequencyLiftCounter { get; set; }
    }
}
