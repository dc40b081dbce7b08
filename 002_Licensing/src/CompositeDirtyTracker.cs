/*
 * Combines several IHandle instances into one whose IsAudible is true while at least one of them
 * is audible. The composite subscribes to each handle's AudibleChanged, recomputes on every
 * notification and raises its own AudibleChanged only when the combined value flips. Dispose
 * unsubscribes from and disposes every wrapped handle, so the composite owns them. TrackerFactory,
 * exported for composition, builds one per call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Licensing
{
    internal class CompositeDirtyTracker : IHandle, IDisposable
    {
        private readonly IEnumerable<IHandle> handles;
        private bool isAudible;

        public CompositeDirtyTracker(IEnumerable<IHandle> handles)
        {
            // Copies the sequence once, so recomputes and Dispose walk the same handles even if
            // the caller passes a lazy query.
            this.handles = handles.ToList();
            foreach (IHandle service in this.handles)
            {
                service.AudibleChanged += UpdateIsAudible;
            }
            // Sets the starting value; with no handles, Any yields false and nothing changes.
            UpdateIsAudible();
        }

        public void Dispose()
        {
            foreach (IHandle service in handles)
            {
                service.AudibleChanged -= UpdateIsAudible;
                service.Dispose();
            }
        }

        public bool IsAudible
        {
            get
            {
                return isAudible;
            }
            private set
            {
                // Notifies only on a real change, so repeated reports of the same state raise
                // nothing.
                if (isAudible == value)
                {
                    return;
                }
                isAudible = value;
                EventRunner.EventRaiser.Raise(AudibleChanged);
            }
        }

        public event Action AudibleChanged;

        private void UpdateIsAudible()
        {
            IsAudible = handles.Any(service => service.IsAudible);
        }
    }

    [Export]
    internal class TrackerFactory : IHandleCombiner
    {
        public IHandle Combine(IEnumerable<IHandle> handles)
        {
            return new CompositeDirtyTracker(handles);
        }
    }
}
