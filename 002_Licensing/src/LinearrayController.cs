/*
 * Manages a line-array editing view and one ElementViewModel for each element state of the current
 * line array. The constructor subscribes to the track style, creates the view, builds the element
 * view models, then creates a precondition state whose State decides whether startup is enabled.
 * That order matters because SynchronizeElements and UpdateStartupAvailability both use the view.
 * ReplaceLinearray repeats the same steps for a new line array, reusing the view and as many
 * existing element view models as it can. Status changes on the style re-synchronize the element
 * list.
 */
namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using s4fgi;
    using BRASATRA.Focus.GUI.Interfaces;

    internal class LinearrayController
    {
        private readonly List<ElementViewModel> elements = new List<ElementViewModel>();
        private ILinearrayView view;
        private IEditableSoundSource linearray;
        private readonly ILinearrayViewFactory guiFactory;
        private readonly IFlowFactory preconditionStateFactory;
        private readonly IFinisherFactory startupControllerFactory;
        private readonly Persistence2.IWorker undoRedoHandler;
        private IFlowScope preconditionState;

        internal LinearrayController(IEditableSoundSource linearray, ILinearrayViewFactory guiFactory, IFlowFactory preconditionStateFactory, IFinisherFactory startupControllerFactory, Persistence2.IWorker undoRedoHandler)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(linearray, "linearray");
            Validation.ArgumentGuard.ThrowIfNullNamed(guiFactory, "guiFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(preconditionStateFactory, "iirOptimizationPreconditionStateFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(startupControllerFactory, "iirOptimizationStartupControllerFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(undoRedoHandler, "undoRedoHandler");

            this.linearray = linearray;
            this.guiFactory = guiFactory;
            this.preconditionStateFactory = preconditionStateFactory;
            this.startupControllerFactory = startupControllerFactory;
            this.undoRedoHandler = undoRedoHandler;

            this.Subscribe();
            this.CreateView();
            this.SynchronizeElements();
            this.CreatePreconditionState();
            this.UpdateStartupAvailability();
        }

        public ILinearrayView View
        {
            get
            {
                return this.view;
            }
        }

        /// <summary>
        /// The style subscription moves to the new line array before synchronizing, so the old one
        /// no longer triggers resyncs.
        /// </summary>
        public void ReplaceLinearray(IEditableSoundSource linearray)
        {
            this.Unsubscribe();
            this.linearray = linearray;
            this.Subscribe();
            this.SynchronizeElements();
            this.CreatePreconditionState();
            this.UpdateStartupAvailability();
        }

        private void CreatePreconditionState()
        {
            // On the first call the field is still null, and the ?. skips disposal.
            this.preconditionState?.Dispose();
            this.preconditionState = this.preconditionStateFactory.CreateState(this.linearray);
            this.preconditionState.StateChanged += this.UpdateStartupAvailability;
        }

        private void UpdateStartupAvailability()
        {
            // Startup is enabled only while the precondition state is FlowKind.Idle; any other
            // state disables it.
            this.view.StartupEnabled = this.preconditionState.State == FlowKind.Idle;
        }

        private void SynchronizeElements()
        {
            // i counts the states seen. Existing view models are reused in place by position, and
            // new ones are created with their config views added to the view. For example, 5
            // existing view models and 3 states reuse indexes 0 to 2 and leave i at 3.
            var i = 0;
            foreach (var element in this.linearray.Track.Style.States)
            {
                if (i < this.elements.Count)
                {
                    this.elements[i].SetElement(element);
                }
                else
                {
                    var viewModel = new ElementViewModel(element, i, this.undoRedoHandler);
                    this.elements.Add(viewModel);
                    this.view.AddElementView(viewModel.ConfigService);
                }
                i++;
            }

            // Surplus view models are removed from the end backwards, so RemoveAt never shifts an
            // index still to be visited. Continuing the example, indexes 4 and then 3 are removed
            // from the view, detached and dropped.
            for (var j = this.elements.Count - 1; j >= i; j--)
            {
                this.view.RemoveElementView(this.elements[j].ConfigService);
                this.elements[j].Detach();
                this.elements.RemoveAt(j);
            }

            // The listing direction follows the style's IsActive flag on every synchronization.
            if (this.linearray.Track.Style.IsActive)
            {
                this.view.ListTopDown();
            }
            else
            {
                this.view.ListBottomUp();
            }
        }

        private void CreateView()
        {
            this.view = this.guiFactory.CreateView();
            this.view.StartupRequested += this.OnStartupRequested;
            this.view.UnlockRequested += this.OnUnlockRequested;
        }

        private void OnUnlockRequested()
        {
            // Unlock is passed to the undo/redo worker's Schedule rather than called directly.
            this.undoRedoHandler.Schedule(this.Unlock);
        }

        public void OnStartupRequested()
        {
            // Each startup request creates a new presenter from the factory and calls Finish on it
            // at once.
            this.startupControllerFactory.CreatePresenter().Finish();
        }

        private void Subscribe()
        {
            this.linearray.Track.Style.StatusChanged += OnViewFlagsChanged;
        }

        private void Unsubscribe()
        {
            this.linearray.Track.Style.StatusChanged -= OnViewFlagsChanged;
        }

        /// <summary>
        /// Any status change triggers a full resynchronization of the element list.
        /// </summary>
        private void OnViewFlagsChanged(ViewFlags flags)
        {
            this.SynchronizeElements();
        }

        private void Unlock()
        {
            this.linearray.Unlock();
        }
    }
}
