using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXVALIN.Filters.Gui.Interfaces;
using System.Runtime.CompilerServices;
using System.Collections;

namespace IXVALIN.Filters.Gui.WPF
{
    public class FilterViewModel : INotifyPropertyChanged,
        IFilterView
    {
        public FilterSetTypes ActiveFilterSet
        {
            get
            {
                return activeFilterSet;
            }
            set
            {
                activeFilterSet = value;
                OnPropertyChanged();
            }
        }
        FilterSetTypes activeFilterSet;

        public string Name
        {
            get
            {
                return selectedFilterRdnetToBindTo;
            }
            set
            {
                var doNotify = selectedFilterRdnetToBindTo != value;
                if (doNotify)
                {
                    selectedFilterRdnetToBindTo = value;
                    OnPropertyChanged("SelectedFilterRdnetToBindTo");
                }
            }
        }

        public string SelectedFilterRdnetToBindTo
        {
            get
            {
                return selectedFilterRdnetToBindTo;
            }
            set
            {
                var doNotify = selectedFilterRdnetToBindTo != value;
                if(doNotify)
                {
                    selectedFilterRdnetToBindTo = value;
                    ValueChanged?.Invoke();
                }
            }
        }
        string selectedFilterRdnetToBindTo;

        public string Description
        {
            get
            {
                return selectedFilterLocalToBindTo;
            }
            set
            {
                var doNotify = selectedFilterLocalToBindTo != value;
                if (doNotify)
                {
                    selectedFilterLocalToBindTo = value;
                    OnPropertyChanged("SelectedFilterLocalToBindTo");
                }
            }
        }

        public string SelectedFilterLocalToBindTo
        {
            get
            {
                return selectedFilterLocalToBindTo;
            }
            set
            {
                var doNotify = selectedFilterLocalToBindTo != value;
                if (doNotify)
                {
                    selectedFilterLocalToBindTo = value;
                    Removed?.Invoke();
                }
            }
        }
        string selectedFilterLocalToBindTo;

        IEnumerable<string> availableFiltersRdnet;
        IEnumerable<string> availableFiltersLocal;

        public IEnumerable<string> AvailableFiltersRdnet
        {
            get
            {
                return availableFiltersRdnet;
            }
            set
            {
                var nVal = new List<string>(value);
                nVal.Reverse();
                availableFiltersRdnet = nVal;
                OnPropertyChanged();
            }
        }

        public IEnumerable<string> AvailableFiltersLocal
        {
            get
            {
                return availableFiltersLocal;
            }
            set
            {
                var nVal = new List<string>(value);
                nVal.Reverse();
                availableFiltersLocal = nVal;
                OnPropertyChanged();
            }
        }



        public event Action ValueChanged;
        public event Action Removed;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(
#if !NET40
            [CallerMemberName]
#endif
            string propertyName = null)
        {
            var pc = PropertyChanged;
            pc?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
