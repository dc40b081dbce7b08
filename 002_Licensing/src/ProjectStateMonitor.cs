using System;
using System.ComponentModel.Composition;
using System.Threading;
using S4.Core;
using Geometry;

namespace Licensing
{
    /// <summary>
    /// Keeps track of whether the settings, the document and the view port together allow the operation.
    /// </summary>
    [Export]
    internal class ProjectStateMonitor : IFlagSource
    {
        /// <summary>
        /// Source of the mapping setting.
        /// </summary>
        private readonly ISettingsSource settingsSource;

        /// <summary>
        /// State of the document and its selection.
        /// </summary>
        private readonly IDocumentState documentState;

        /// <summary>
        /// State of the view port.
        /// </summary>
        private readonly IViewPort viewPort;

        /// <summary>
        /// Holds the computed readiness flag.
        /// </summary>
        private bool isReady;

        /// <summary>
        /// Event raised when the readiness flag has been evaluated.
        /// </summary>
        private Action stateChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectStateMonitor"/> class.
        /// Evaluates the state once and subscribes to the events that can change it.
        /// </summary>
        /// <param name="settingsSource">The source of the mapping setting.</param>
        /// <param name="documentState">The document state.</param>
        /// <param name="viewPort">The view port state.</param>
        public ProjectStateMonitor(ISettingsSource settingsSource, IDocumentState documentState, IViewPort viewPort)
        {
            ArgumentGuard.ThrowIfNull(settingsSource);
            ArgumentGuard.ThrowIfNull(documentState);
            ArgumentGuard.ThrowIfNull(viewPort);

            this.settingsSource = settingsSource;
            this.documentState = documentState;
            this.viewPort = viewPort;

            // Evaluating before subscribing makes IsReady valid from construction, even if none of
            // the three sources ever raises an event.
            Reevaluate();
            // All three subscriptions feed the same check, so a change in any one input rebuilds
            // the whole flag; nothing here unsubscribes, so the sources keep this instance alive.
            this.documentState.SelectionChanged += Reevaluate;
            this.settingsSource.MappingOnChanged += Reevaluate;
            this.viewPort.Changed += Reevaluate;
        }

        /// <summary>
        /// Gets a value indicating whether all conditions are met.
        /// </summary>
        public bool IsReady
        {
            get
            {
                return isReady;
            }

            private set
            {
                isReady = value;
            }
        }

        /// <summary>
        /// Raised after the readiness flag has been evaluated.
        /// </summary>
        public event Action StateChanged
        {
            add
            {
                Action current;
                Action old;
                // The handler list is swapped in with a compare-and-exchange loop so concurrent
                // add and remove calls are never lost; on a race the loop rereads the field and
                // retries.
                do
                {
                    old = stateChanged;
                    current = old + value;
                }
                while (Interlocked.CompareExchange(ref stateChanged, current, old) != old);
            }

            // Removing a handler that is not in the list leaves the delegate unchanged, and the
            // exchange still succeeds.
            remove
            {
                Action current;
                Action old;
                do
                {
                    old = stateChanged;
                    current = old - value;
                }
                while (Interlocked.CompareExchange(ref stateChanged, current, old) != old);
            }
        }

        /// <summary>
        /// Evaluates whether mapping is on, sound sources exist and the view port allows the operation,
        /// and raises the changed event.
        /// </summary>
        private void Reevaluate()
        {
            // All three conditions must hold; the && stops early, so HasSoundSources is not
            // queried while mapping is off.
            IsReady = settingsSource.MappingOn && documentState.HasSoundSources() && viewPort.HasTvData;

            // The event is raised after every evaluation, even when the flag keeps its value, so
            // listeners must tolerate repeated notifications.
            EventRaiser.Raise(stateChanged);
        }

        /// <summary>
        /// Selection changed handler, re-evaluates the state.
        /// </summary>
        /// <param name="sender">
        /// The object instance calling.
        /// </param>
        /// <param name="args">
        /// The event arguments.
        /// </param>
        private void Reevaluate(object sender, TargetState args)
        {
            Reevaluate();
        }

        /// <summary>
        /// View port changed handler, re-evaluates the state.
        /// </summary>
        /// <param name="sender">
        /// The instance calling the routine.
        /// </param>
        /// <param name="args">
        /// The event arguments.
        /// </param>
        private void Reevaluate(object sender, ItemState args)
        {
            Reevaluate();
        }
    }
}
