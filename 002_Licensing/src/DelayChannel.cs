/*
 * Adapts a changeable delay to the IDelay interface: Value reads and writes its DelayTime, and its
 * Changed event is forwarded to ValueChanged. Detach must be called to remove the subscription to
 * the source when the channel is discarded.
 */
using System;
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace Licensing
{
    class DelayChannel : IDelay
    {
        private s4sin.ChangeableDelay source;
        private Action valueChanged;

        public DelayChannel(s4sin.ChangeableDelay level)
        {
            source = level;
            source.Changed += RaiseValueChanged;
        }

        private void RaiseValueChanged()
        {
            valueChanged?.Invoke();
        }

        public void Detach()
        {
            source.Changed -= RaiseValueChanged;
        }

        /// <summary>
        /// Moves the Changed subscription from the old source to the new one and raises
        /// ValueChanged at once, since Value now reads from a different source.
        /// </summary>
        public s4sin.ChangeableDelay Source
        {
            set
            {
                source.Changed -= RaiseValueChanged;
                source = value;
                source.Changed += RaiseValueChanged;
                RaiseValueChanged();
            }
        }

        public bool Available => true;

        public double Value
        {
            get
            {
                return source.DelayTime;
            }
            set
            {
                source.DelayTime = value;
            }
        }

        public event Action ValueChanged
        {
            add { valueChanged += value; }
            remove { valueChanged -= value; }
        }
    }
}
