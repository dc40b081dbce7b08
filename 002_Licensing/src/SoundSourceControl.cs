using System;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// Control to configure the selected editable sound source: its label and frame, position and
    /// orientation, pinpoints and rigging, each edited by its own panel.
    /// </summary>
    internal class SoundSourceControl : UserControl
    {
        private readonly IDocumentState project;
        private readonly IFlowFactory preconditionStateFactory;
        private readonly SystemParameterPanel systemParameterPanel = new SystemParameterPanel();
        private readonly PositionOrientationPanel positionOrientationPanel = new PositionOrientationPanel();
        private readonly PinPointPanel pinPointPanel = new PinPointPanel();
        private readonly RiggingPanel riggingPanel = new RiggingPanel();
        private IEditableSoundSource soundSource;
        private IFlowScope preconditionState;

        public SoundSourceControl(IDocumentState project, IValueHolder3 highlightedObject, IValueHolder3 highlightedCoverageArea,
            IObservableSeries<IPanelModel> targetLayerList, IObservableSeries<IVoiceHandle> voiceHandles, IToggleSource coverageAreaSettings,
            Action showCopySetupDialog, ISessionOpener optimizationControllerFactory, s4fgi.AutoSplayViewFactory autoSplayViewFactory,
            IBuilderF lineArrayMessagesFactory, IPayloadFactory messagesControllerFactory, IFlowFactory iirOptimizationPreconditionStateFactory,
            IFinisherFactory iirOptimizationStartupControllerFactory, Units2.IWorker undoRedoHandler)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(project, "project");
            Validation.ArgumentGuard.ThrowIfNullNamed(iirOptimizationPreconditionStateFactory, nameof(iirOptimizationPreconditionStateFactory));
            this.project = project;
            this.preconditionStateFactory = iirOptimizationPreconditionStateFactory;

            riggingPanel.Initialize(project, highlightedObject, highlightedCoverageArea, targetLayerList, voiceHandles,
                coverageAreaSettings, showCopySetupDialog, autoSplayViewFactory, undoRedoHandler);
            positionOrientationPanel.SetHeightLimitAction(OnHeightLimitsRequested);

            AutoScroll = true;
            // Top-docked controls stack in reverse order of adding, so the last added is shown first.
            foreach (Control panel in new Control[] { riggingPanel, pinPointPanel, positionOrientationPanel, systemParameterPanel })
            {
                panel.Dock = DockStyle.Top;
                Controls.Add(panel);
            }
            project.OwnerChanged += OnOwnerChanged;
        }

        /// <summary>Raised when the user asks for the height limits of the shown source.</summary>
        public event EventHandler HeightLimitsRequested;

        /// <summary>
        /// Raised when the optimization state of the shown source changes, so the results are
        /// calculated again.
        /// </summary>
        public event Action UpdatingAndProcessing;

        private void OnHeightLimitsRequested()
        {
            HeightLimitsRequested?.Invoke(this, EventArgs.Empty);
        }

        private void OnOwnerChanged(object sender, EventArgs e)
        {
            var selected = project.SelectedSoundSource as IEditableSoundSource;
            if (selected == soundSource)
                return;

            soundSource = selected;
            systemParameterPanel.SetModel(soundSource);
            positionOrientationPanel.SetSoundSource(soundSource);
            pinPointPanel.SetSoundSource(soundSource);
            riggingPanel.BindSession(soundSource);

            if (preconditionState != null)
            {
                preconditionState.StateChanged -= OnPreconditionStateChanged;
                preconditionState.Dispose();
                preconditionState = null;
            }
            if (soundSource != null)
            {
                preconditionState = preconditionStateFactory.CreateState(soundSource);
                preconditionState.StateChanged += OnPreconditionStateChanged;
            }
        }

        private void OnPreconditionStateChanged()
        {
            EventRunner.EventRaiser.Raise(UpdatingAndProcessing);
        }

        protected override void Dispose(bool disposing)
        {
            project.OwnerChanged -= OnOwnerChanged;
            if (disposing && preconditionState != null)
                preconditionState.Dispose();
            base.Dispose(disposing);
        }
    }
}
