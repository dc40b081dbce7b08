/*
 * Placeholder filter that reports itself unavailable; reading or writing Values throws, and
 * nothing in this class raises ValuesChanged.
 */
using System;
using System.Collections.Generic;
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace Licensing
{
    class EmptyFilter : IFilter
    {
        private Action valuesChanged;

        public bool Available => false;

        public IList<IFilterValue> Values
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public event Action ValuesChanged
        {
            add { valuesChanged += value; }
            remove { valuesChanged -= value; }
        }
    }
}
