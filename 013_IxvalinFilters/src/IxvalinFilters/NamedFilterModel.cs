/*
 * Holds a string Label and raises Changed only when Label is set to a different value, compared
 * with string equality. Custom event accessors feed the delegate that the setter invokes.
 */
using System;

namespace IxvalinFilters
{
    internal class NamedFilterModel : IFilterItem
    {
        private string _message;
        private Action _valueChanged;

        public NamedFilterModel(string message)
        {
            _message = message;
        }

        public event Action Changed
        {
            add { _valueChanged += value; }
            remove { _valueChanged -= value; }
        }

        public string Label
        {
            get
            {
                return _message;
            }
            set
            {
                if (_message != value)
                {
                    _message = value;

                    Geometry.DelegateExtensions.InvokeIfSetNoArgs(_valueChanged);
                }
            }
        }
    }
}
