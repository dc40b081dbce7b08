using System;
using System.Linq;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// Control to configure the selected editable sound source: its label and frame, position and
    /// orientation, pinpoints and rigging, each edited by its own panel; its messages, its boxes and their
    /// configurations, and its filter sets, each made for the selected source and dropped when the selection changes.
    /// </summary>
    internal class SoundSourceControl : UserControl
    {
        private readonly IDocumentState project;
        private readonly IFlowFactory preconditionStateFactory;
        private readonly SystemParameterPanel systemParameterPanel = new SystemParameterPanel();
        private readonly PositionOrientationPanel positionOrientationPanel = new PositionOrientationPanel();
        private readonly PinPointPanel pinPointPanel = new PinPointPanel();
        private readonly RiggingPanel riggingPanel = new RiggingPanel();
        private readonly GroupBox groupBoxWarnings = new GroupBox { Text = "Warnings", Height = 80 };
        private readonly Panel linearrayPanel = new Panel { AutoSize = true };
        private readonly GroupBox filterSetsPanel = new GroupBox { Text = "Filter sets", Height = 240 };
        private readonly ISessionOpener optimizationControllerFactory;
        private readonly IBuilderF lineArrayMessagesFactory;
        private readonly IPayloadFactory messagesControllerFactory;
        private readonly IFinisherFactory startupControllerFactory;
        private readonly Units2.IWorker undoRedoHandler;
        private IEditableSoundSource soundSource;
        private IFlowScope preconditionState;
        private ISession3 optimizationController;
        private LinearrayController linearrayController;
        private IDisposableSource messages;
        private IPayloadHandle messagesViewModel;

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
            this.optimizationControllerFactory = optimizationControllerFactory;
            this.lineArrayMessagesFactory = lineArrayMessagesFactory;
            this.messagesControllerFactory = messagesControllerFactory;
            this.startupControllerFactory = iirOptimizationStartupControllerFactory;
            this.undoRedoHandler = undoRedoHandler;

            riggingPanel.Initialize(project, highlightedObject, highlightedCoverageArea, targetLayerList, voiceHandles,
                coverageAreaSettings, showCopySetupDialog, autoSplayViewFactory, undoRedoHandler);
            positionOrientationPanel.SetHeightLimitAction(OnHeightLimitsRequested);

            AutoScroll = true;
            // Top-docked controls stack in reverse order of adding, so the last added is shown first.
            foreach (Control panel in new Control[] { filterSetsPanel, linearrayPanel, riggingPanel, pinPointPanel, positionOrientationPanel, systemParameterPanel, groupBoxWarnings })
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
            DropSourceParts();
            if (soundSource != null)
            {
                preconditionState = preconditionStateFactory.CreateState(soundSource);
                preconditionState.StateChanged += OnPreconditionStateChanged;
                CreateSourceParts();
            }
        }

        /// <summary>
        /// The selected source's messages (shown while there are any, as the loudspeaker editor shows its own), its
        /// boxes (one controller kept, handed each array in turn) and its filter sets.
        /// </summary>
        private void CreateSourceParts()
        {
            messages = lineArrayMessagesFactory.CreateLineArrayMessages(soundSource);
            messagesViewModel = messagesControllerFactory.CreateMessagesViewModel(messages);
            var warningControl = (Control)messagesViewModel.ViewData;
            warningControl.Dock = DockStyle.Fill;
            groupBoxWarnings.Controls.Add(warningControl);
            UpdateWarnings();
            messages.Changed += UpdateWarnings;

            if (linearrayController == null)
            {
                var viewFactory = (s4fgi.ILinearrayViewFactory)ServiceLocator.GetContainer().Resolve(typeof(s4fgi.ILinearrayViewFactory));
                linearrayController = new LinearrayController(soundSource, viewFactory, preconditionStateFactory, startupControllerFactory, undoRedoHandler);
                var linearrayView = (Control)linearrayController.View;
                linearrayView.Dock = DockStyle.Top;
                linearrayPanel.Controls.Add(linearrayView);
            }
            else
            {
                linearrayController.ReplaceLinearray(soundSource);
            }

            optimizationController = optimizationControllerFactory.CreateAnalyzer(soundSource);
            optimizationController.Changed += OnPreconditionStateChanged;
            var filterSetsView = (Control)optimizationController.Lock();
            filterSetsView.Dock = DockStyle.Fill;
            filterSetsPanel.Controls.Add(filterSetsView);
        }

        private void DropSourceParts()
        {
            if (messages != null)
            {
                messages.Changed -= UpdateWarnings;
                messagesViewModel.Dispose();
                messages.Dispose();
                messages = null;
                groupBoxWarnings.Controls.Clear();
            }
            if (optimizationController != null)
            {
                optimizationController.Changed -= OnPreconditionStateChanged;
                optimizationController.Dispose();
                optimizationController = null;
                filterSetsPanel.Controls.Clear();
            }
        }

        private void UpdateWarnings()
        {
            groupBoxWarnings.Visible = messages.Items.Any();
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
            if (disposing)
                DropSourceParts();
            base.Dispose(disposing);
        }
    }
}
