/*
 * Holds the selected FilterSetTypes and raises Modified only when a different value is set.
 */
using IXVALIN.Filters.Model;
using System;

namespace IxvalinFilters
{
    internal class FilterSetTypeModel : IFilterSetItem
    {
        private FilterSetTypes _value;
        private Action _valueChanged;

        public FilterSetTypes SelectedFilterSet
        {
            get
            {
                return _value;
            }
            set
            {
                if(_value != value)
                {
                    _value = value;

                    Geometry.DelegateExtensions.InvokeIfSetNoArgs(_valueChanged);
                }
            }
        }

        /// <summary>
        /// Custom accessors route subscriptions into _valueChanged, the delegate that the setter
        /// invokes.
        /// </summary>
        public event Action Modified
        {
            add { _valueChanged += value; }
            remove { _valueChanged -= value; }
        }
    }
}
