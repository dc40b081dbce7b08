using System;
using System.ComponentModel;

namespace Licensing
{
    /// <summary>
    /// Whether the optimization of a sound source may start: Idle in the modes an optimization run
    /// starts in (Playing for the FIR model, Paused for the external one), else Stop. StateChanged
    /// is raised when a change of the source changes that state.
    /// </summary>
    internal class OptimizationPreconditionState : IFlowScope
    {
        private readonly IEditableSoundSource source;
        private FlowKind state;

        public OptimizationPreconditionState(IEditableSoundSource source)
        {
            this.source = source;
            state = Compute();
            source.PropertyChanged += OnSourcePropertyChanged;
            source.Updated += OnSourceUpdated;
        }

        public event Action StateChanged;

        public FlowKind State
        {
            get { return state; }
        }

        public void Dispose()
        {
            source.PropertyChanged -= OnSourcePropertyChanged;
            source.Updated -= OnSourceUpdated;
        }

        private FlowKind Compute()
        {
            return source.Mode == TransportState.Playing || source.Mode == TransportState.Paused ? FlowKind.Idle : FlowKind.Stop;
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }

        private void OnSourceUpdated(object sender, EventArgs e)
        {
            Update();
        }

        private void Update()
        {
            FlowKind current = Compute();
            if (current == state)
            {
                return;
            }

            state = current;
            EventRunner.EventRaiser.Raise(StateChanged);
        }
    }
}
