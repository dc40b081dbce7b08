/*
 * Placeholder gain that reports itself unavailable: getting or setting Value throws
 * NotSupportedException, and ValueChanged stores handlers that nothing in this class invokes.
 */
using System;
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace Licensing
{
    class EmptyGain : IGain
    {
        private Action valueChanged;

        public bool Available => false;

        public double Value
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public event Action ValueChanged
        {
            add { valueChanged += value; }
            remove { valueChanged -= value; }
        }
    }
}
