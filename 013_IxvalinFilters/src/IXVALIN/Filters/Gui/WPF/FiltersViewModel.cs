using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using IXVALIN.Filters.Gui.WPF.Command;
using IXVALIN.Filters.Gui.Interfaces;
using IxvalinFilters;
using System;

namespace IXVALIN.Filters.Gui.WPF
{
    /// <summary>
    /// Panel state for the filter-set choice, one low-frequency view and an ordered list of
    /// high-frequency views. Commands only raise events; the owner performs the moves and updates
    /// the enabled flags and counters.
    /// </summary>
    public class FiltersViewModel : INotifyPropertyChanged, IFilterPanel
    {
        private FilterSetTypes activeFilterSet;
        private bool lowFrequencyLiftUpEnabled;
        private bool lowFrequencyLiftDownEnabled;
        private bool highFrequencyLiftUpEnabled;
        private bool highFrequencyLiftDownEnabled;
        private int lowFrequencyLiftCounter;
        private int highFrequencyLiftCounter;
        private ICommand lowFrequencyUp;
        private ICommand lowFrequencyDown;
        private ICommand highFrequencyUp;
        private ICommand highFrequencyDown;
        private readonly object dataContext;
        private IFilterView lowFrequencyFilterView;
        private readonly ObservableCollection<IFilterView> highFrequencyFilterViews = new ObservableCollection<IFilterView>();

        public ICommand LowFrequencyUp
        {
            get
            {
                return lowFrequencyUp;
            }
            private set
            {
                lowFrequencyUp = value;
            }
        }

        public ICommand LowFrequencyDown
        {
            get
            {
                return lowFrequencyDown;
            }
            private set
            {
                lowFrequencyDown = value;
            }
        }

        public ICommand HighFrequencyUp
        {
            get
            {
                return highFrequencyUp;
            }
            private set
            {
                highFrequencyUp = value;
            }
        }

        public ICommand HighFrequencyDown
        {
            get
            {
                return highFrequencyDown;
            }
            private set
            {
                highFrequencyDown = value;
            }
        }

        /// <summary>
        /// The view model builds its own view and becomes that view's DataContext, so DataContext
        /// returns the view, not this object.
        /// </summary>
        public FiltersViewModel()
        {
#if WPF // FiltersView (FiltersView.xaml.cs) needs WPF and stays out of the Mono build; DataContext is null there.
            FiltersView view = new FiltersView();
            view.DataContext = this;
            dataContext = view;
#endif
            LowFrequencyUp = new RelayCommand(OnLowFrequencyUp);
            LowFrequencyDown = new RelayCommand(OnLowFrequencyDown);
            HighFrequencyUp = new RelayCommand(OnHighFrequencyUp);
            HighFrequencyDown = new RelayCommand(OnHighFrequencyDown);
        }

        public object DataContext
        {
            get
            {
                return dataContext;
            }
        }

        public FilterSetTypes ActiveFilterSet
        {
            get
            {
                return activeFilterSet;
            }
            // The two boolean properties are derived from this value, so all three are notified.
            // FilterSetTypeChanged is not raised from here, unlike from the boolean setters.
            set
            {
                if (activeFilterSet == value)
                {
                    return;
                }
                activeFilterSet = value;
                OnPropertyChanged("FilterSetTypeIsRdnet");
                OnPropertyChanged("FilterSetTypeIsLocal");
                OnPropertyChanged("ActiveFilterSet");
            }
        }

        public bool FilterSetTypeIsRdnet
        {
            get
            {
                return activeFilterSet == FilterSetTypes.Rdnet;
            }
            // Bound to a radio button. Only true selects Rdnet; the false written by the unchecked
            // button is ignored. This path does raise FilterSetTypeChanged, but not
            // a change notice for ActiveFilterSet.
            set
            {
                if (!value)
                {
                    return;
                }
                activeFilterSet = FilterSetTypes.Rdnet;
                OnPropertyChanged("FilterSetTypeIsRdnet");
                OnPropertyChanged("FilterSetTypeIsLocal");
                FilterSetTypeChanged?.Invoke();
            }
        }

        public bool FilterSetTypeIsLocal
        {
            get
            {
                return activeFilterSet == FilterSetTypes.Local;
            }
            // Bound to a radio button. Only true selects Local, false is ignored;
            // FilterSetTypeChanged is raised but ActiveFilterSet gets no change notice.
            set
            {
                if (!value)
                {
                    return;
                }
                activeFilterSet = FilterSetTypes.Local;
                OnPropertyChanged("FilterSetTypeIsRdnet");
                OnPropertyChanged("FilterSetTypeIsLocal");
                FilterSetTypeChanged?.Invoke();
            }
        }

        /// <summary>
        /// Anything not implementing IFilterView becomes null here, and a property change is
        /// raised for LowFrequencyFilterView.
        /// </summary>
        public void Apply(object filterView)
        {
            LowFrequencyFilterView = filterView as IFilterView;
        }

        /// <summary>
        /// Each item is cast, so a non-IFilterView element throws InvalidCastException after the
        /// earlier items were already added.
        /// </summary>
        public void AddHighFrequencyFilterViews(IEnumerable<object> filterViews)
        {
            foreach (object filterView in filterViews)
            {
                HighFrequencyFilterViews.Add((IFilterView)filterView);
            }
        }

        /// <summary>
        /// Drops count views from the end of the list. A count larger than the list throws
        /// ArgumentOutOfRangeException once the list is empty; zero or negative removes nothing.
        /// </summary>
        public void LowFrequencyUpRequested(int count)
        {
            for (int removed = 0; removed < count; removed++)
            {
                HighFrequencyFilterViews.RemoveAt(HighFrequencyFilterViews.Count - 1);
            }
        }

        public event Action LowFrequencyLiftUpRequested;

        public event Action FilterSetChanged;

        public event Action LowFrequencyChanged;

        public event Action HighFrequencyChanged;

        /// <summary>
        /// These setters skip the change notice when the value is unchanged, avoiding needless
        /// rebinding.
        /// </summary>
        public bool LowFrequencyLiftUpEnabled
        {
            get
            {
                return lowFrequencyLiftUpEnabled;
            }
            set
            {
                if (lowFrequencyLiftUpEnabled == value)
                {
                    return;
                }
                lowFrequencyLiftUpEnabled = value;
                OnPropertyChanged("LowFrequencyLiftUpEnabled");
            }
        }

        public bool LowFrequencyLiftDownEnabled
        {
            get
            {
                return lowFrequencyLiftDownEnabled;
            }
            set
            {
                if (lowFrequencyLiftDownEnabled == value)
                {
                    return;
                }
                lowFrequencyLiftDownEnabled = value;
                OnPropertyChanged("LowFrequencyLiftDownEnabled");
            }
        }

        public bool HighFrequencyLiftUpEnabled
        {
            get
            {
                return highFrequencyLiftUpEnabled;
            }
            set
            {
                if (highFrequencyLiftUpEnabled == value)
                {
                    return;
                }
                highFrequencyLiftUpEnabled = value;
                OnPropertyChanged("HighFrequencyLiftUpEnabled");
            }
        }

        public bool HighFrequencyLiftDownEnabled
        {
            get
            {
                return highFrequencyLiftDownEnabled;
            }
            set
            {
                if (highFrequencyLiftDownEnabled == value)
                {
                    return;
                }
                highFrequencyLiftDownEnabled = value;
                OnPropertyChanged("HighFrequencyLiftDownEnabled");
            }
        }

        public int LowFrequencyLiftCounter
        {
            get
            {
                return lowFrequencyLiftCounter;
            }
            set
            {
                if (lowFrequencyLiftCounter == value)
                {
                    return;
                }
                lowFrequencyLiftCounter = value;
                OnPropertyChanged("LowFrequencyLiftCounter");
            }
        }

        public int HighFrequencyLiftCounter
        {
            get
            {
                return highFrequencyLiftCounter;
            }
            set
            {
                if (highFrequencyLiftCounter == value)
                {
                    return;
                }
                highFrequencyLiftCounter = value;
                OnPropertyChanged("HighFrequencyLiftCounter");
            }
        }

        public IFilterView LowFrequencyFilterView
        {
            get
            {
                return lowFrequencyFilterView;
            }
            private set
            {
                lowFrequencyFilterView = value;
                OnPropertyChanged("LowFrequencyFilterView");
            }
        }

        /// <summary>
        /// The collection instance never changes, so bindings follow its contents through
        /// ObservableCollection notifications only.
        /// </summary>
        public ObservableCollection<IFilterView> HighFrequencyFilterViews
        {
            get
            {
                return highFrequencyFilterViews;
            }
        }

        public event Action FilterSetTypeChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With CallerMemberName, a call without arguments takes the calling member's name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnLowFrequencyUp()
        {
            LowFrequencyLiftUpRequested?.Invoke();
        }

        /// <summary>
        /// The command handlers raise events whose names differ from the commands: down raises
        /// FilterSetChanged, and high-frequency up raises LowFrequencyChanged. Subscribers must
        /// follow these pairings.
        /// </summary>
        private void OnLowFrequencyDown()
        {
            FilterSetChanged?.Invoke();
        }

        private void OnHighFrequencyUp()
        {
            LowFrequencyChanged?.Invoke();
        }

        private void OnHighFrequencyDown()
        {
            HighFrequencyChanged?.Invoke();
        }
    }
}
