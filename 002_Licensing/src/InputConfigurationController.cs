/*
 * Shows the names of the tracked configurations in a selection view and builds one child handle
 * for each node of the selected configuration, adding each handle's content to the view. The
 * constructor fills the choices and replays the current selection through OnSelectionChanged. Only
 * after that does it subscribe to view edits and to the tracker's SelectionChanged. On every
 * selection change the previous handles are disposed before the new ones are made. A view edit
 * looks up the configuration by name, assigns it to the tracker and then calls Start on the
 * worker. The exported factory builds one controller per tracker.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    internal class InputConfigurationController : IHandleScope, IDisposable
    {
        private readonly ISelectionTracker inputConfigurations;
        private readonly IStringHandleFactory inputFilterSettingsControllerFactory;
        private readonly s4fgi.IInputView view;
        private readonly Units2.IWorker undoRedoHandler;
        private readonly IVisibilityToggle inputConfigurationsHasAnyChoices;
        /// <summary>
        /// Owns the handles for the currently selected configuration. It is emptied, with each
        /// handle disposed, whenever the selection changes.
        /// </summary>
        private readonly IList<IStringHandle> filterControllers = new List<IStringHandle>();        
        public InputConfigurationController(ISelectionTracker inputConfigurations, s4fgi.InputViewFactory viewFactory, IStringHandleFactory inputFilterSettingsControllerFactory, Units2.IWorker undoRedoHandler, IVisibilityToggle inputConfigurationsHasAnyChoices)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(inputConfigurations, 
                                 "inputConfigurations");
            Validation.ArgumentGuard.ThrowIfNullNamed(viewFactory, 
                                 "viewFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(inputFilterSettingsControllerFactory, 
                                 "inputFilterSettingsControllerFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(undoRedoHandler, 
                                 "undoRedoHandler");
            Validation.ArgumentGuard.ThrowIfNullNamed(inputConfigurationsHasAnyChoices, 
                                 "inputConfigurationsHasAnyChoices");
            this.inputConfigurations = inputConfigurations;
            view = viewFactory.CreateView();
            this.inputFilterSettingsControllerFactory = inputFilterSettingsControllerFactory;
            this.undoRedoHandler = undoRedoHandler;
            this.inputConfigurationsHasAnyChoices = inputConfigurationsHasAnyChoices;
            // The view only knows names, and OnSelectionEdited maps a name back to its
            // configuration. So each name shown here must match exactly one configuration.
            view.SetChoices(System.Linq.Enumerable.Select(this.inputConfigurations.Items, 
                new Func<INamedGroup, string>(delegate(INamedGroup configuration)
            {
                return configuration.Name;
            })));
           // The current selection is shown before handlers are attached. It must not be null,
           // since its Name is read.
           OnSelectionChanged(this.inputConfigurations.Selected);
           view.SelectionEdited += new System.Action<string>(OnSelectionEdited);
           this.inputConfigurations.SelectionChanged += new System.Action<INamedGroup>(OnSelectionChanged);
        }

        public object SelectedValue
        {
            get
            {
                return view.GetSelected();
            }
        }
         public void Dispose()
        {
            view.SelectionEdited -= new System.Action<string>(OnSelectionEdited);
             inputConfigurations.SelectionChanged -= new System.Action<INamedGroup>(OnSelectionChanged);
             DisposeFilterControllers();
        }

        private void OnSelectionChanged(INamedGroup configuration)
        {
            view.ShowSelected(configuration.Name);

            // The old content and handles are removed before the choice test, so after a change to
            // a configuration with no choices the view shows only the no-choices state.
            ClearFilterControllers();

            // The test is made against the whole tracker, not just the configuration passed in.
            if(inputConfigurationsHasAnyChoices.HasAnyElementGroupItem(inputConfigurations) == true)
            {
                CreateFilterControllers(configuration);
                return;
            }
            
            view.ShowNoChoices();
        }

        private void ClearFilterControllers()
        {
            // The view's content is cleared before the handles that supplied it are disposed.
            view.ClearContent();
            DisposeFilterControllers();
            // The list is emptied after disposing, so a later clear or Dispose does not dispose
            // these handles a second time.
            filterControllers.Clear();
        }

        private void CreateFilterControllers(INamedGroup configuration)
        {
            // The Select is lazy, so each handle is created as the loop reaches its node. It is
            // added to the list before its content goes into the view.
            foreach (IStringHandle controller in System.Linq.Enumerable.Select<IGroupNode, IStringHandle>(configuration.Nodes, delegate(IGroupNode node)
            {
                return CreateFilterController(node);
            }))
            {
                filterControllers.Add(controller);
                view.AddContent(controller.Content);
            }
        }

        private void OnSelectionEdited(string name)
        {
            // Single throws InvalidOperationException when no configuration, or more than one, has
            // this name. In that case neither the selection nor the Start call happens.
            inputConfigurations.Selected = System.Linq.Enumerable.Single<INamedGroup>(source : inputConfigurations.Items, 
                                                            predicate   : delegate(INamedGroup configuration)
            {
                return configuration.Name == name;
            });
            // Start is called only after the tracker's Selected has been assigned.
            undoRedoHandler.Start();
        }

        private void DisposeFilterControllers()
        {
            foreach (IStringHandle controller in filterControllers)
            {
                controller.Dispose();
            }
        }

        private IStringHandle CreateFilterController(IGroupNode node)
        {
            return inputFilterSettingsControllerFactory.Create(node);
        }
    }

    /// <summary>
    /// Exported for composition under its own type, so the composition container can create it with
    /// the constructor's arguments.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class InputControllerFactory : IHandleFactory
    {
        private readonly s4fgi.InputViewFactory viewFactory;
        private readonly IStringHandleFactory inputFilterSettingsControllerFactory;
        private readonly Units2.IWorker undoRedoHandler;
        private readonly IVisibilityToggle inputConfigurationsHasAnyChoices;
        /// <summary>
        /// No null checks are made here. The arguments are only passed on at CreateController,
        /// where the controller's constructor runs its own guard calls.
        /// </summary>
        public InputControllerFactory(s4fgi.InputViewFactory viewFactory, IStringHandleFactory inputFilterSettingsControllerFactory, Units2.IWorker undoRedoHandler, IVisibilityToggle inputConfigurationsHasAnyChoices)
        {
            this.viewFactory = viewFactory;
            this.inputFilterSettingsControllerFactory = inputFilterSettingsControllerFactory;
            this.undoRedoHandler = undoRedoHandler;
            this.inputConfigurationsHasAnyChoices = inputConfigurationsHasAnyChoices;
        }

        public IHandleScope CreateController(ISelectionTracker inputConfigurations)
        {
            return new InputConfigurationController(inputConfigurations, viewFactory, inputFilterSettingsControllerFactory, undoRedoHandler, inputConfigurationsHasAnyChoices);
        }    
    }
}
