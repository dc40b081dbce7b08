/*
 * Wraps a selection value holder so that its value can be frozen. While paused, Value returns a
 * snapshot taken at pause time and source notifications are swallowed. On resume, a single
 * ValueChanged is raised if the source has moved on. Assign, Accept and Clear refuse writes with
 * NotSupportedException.
 */
using System;
using S4.Core;

namespace Licensing
{

    internal class LockableSelection : IPauseable, IValueHolder3
    {

        private readonly IValueHolder3 source;


        public LockableSelection(IValueHolder3 source)
        {
            this.source = source;
            this.source.ValueChanged += this.OnSourceValueChanged;
        }

        public object Value
        {
            get
            {
                if (isPaused)
                {
                    return pausedValue;
                }
                return source.Value;
            }
        }

        private bool isPaused;
        public event Action<object> ValueChanged;

        public bool IsPaused
        {
            get
            {
                return isPaused;
            }
            set
            {
                if (value != isPaused)
                {
                    isPaused = value;
                    if (isPaused)
                    {
                        // The snapshot is taken before PausedChanged fires, so handlers already
                        // see the frozen value.
                        pausedValue = source.Value;
                    }
                    else if (pausedValue != source.Value)
                    {
                        // The comparison is by reference. Pausing on A while the source moves to B
                        // and back to A raises nothing on resume, whereas pausing on A and
                        // resuming on B raises one event carrying B.
                        RaiseValueChanged(source.Value);
                    }
                    EventRaiser.Raise(PausedChanged);
                }
            }
        }

        private object pausedValue;
        public event Action PausedChanged;

        public void Assign(object item)
        {
            throw new NotSupportedException("SelectObject is not supported by LockableSelection.");
        }

        public void Accept(object item)
        {
            throw new NotSupportedException("UnselectObject is not supported by LockableSelection.");
        }

        public void Clear()
        {
            throw new NotSupportedException("UnselectAny is not supported by LockableSelection.");
        }

        private void OnSourceValueChanged(object value)
        {
            // Source changes during a pause are dropped, not queued, and resuming reports only the
            // latest value.
            if (!isPaused)
            {
                RaiseValueChanged(value);
            }
        }

        private void RaiseValueChanged(object value)
        {
            Action<object> valueChangedCopy;
            valueChangedCopy = this.ValueChanged;
            if (valueChangedCopy != null)
            {
                valueChangedCopy(value);
            }
        }
    }
}
