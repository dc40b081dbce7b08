/*
 * Builds the whole filters panel: it gets one panel from its provider, then creates the set-type
 * controller, the low-frequency filter session, one box filter handle per model filter and the two
 * lift controllers, all bound to that same panel. The panel must exist before any of the others,
 * and the model's Changed handler is attached last. That handler keeps the number of box filter
 * handles equal to the number of model filters. Dispose releases every child, and the WPF view
 * handed out is the panel's DataContext.
 */
using BRASATRA.Plugin.SecondaryProperties;
using System;
using System.Collections.Generic;
using System.Linq;


namespace IxvalinFilters
{
    internal class FiltersController : IDisposable, ISecondaryPropertiesController
    {
        /// <summary>
        /// Holds one handle per model filter, in model order, so index i here matches
        /// _model.Filters[i] and the i-th high-frequency filter view.
        /// </summary>
        private readonly List<FilterHandle> boxFilterControllers = new List<FilterHandle>();
        public FiltersController(
            IFilterPanelProvider filtersViewFactory,
            IViewBuilder filterSetTypeControllerFactory,
            IFilterCreator boxFilterControllerFactory,
            ISessionFactory lowFrequencyFilterControllerFactory,
            IFilterController model,
            IResultResolver lowFrequencyLiftControllerFactory,
            IPanelMaker highFrequencyLiftControllerFactory
        )
        {
            ArgumentChecks.ThrowIfNullNamed(filtersViewFactory, "filtersViewFactory");
            ArgumentChecks.ThrowIfNullNamed(filterSetTypeControllerFactory, "filterSetTypeControllerFactory");
            ArgumentChecks.ThrowIfNullNamed(boxFilterControllerFactory, "boxFilterControllerFactory");
            ArgumentChecks.ThrowIfNullNamed(lowFrequencyFilterControllerFactory, "lowFrequencyFilterControllerFactory");
            ArgumentChecks.ThrowIfNullNamed(model, "model");
            ArgumentChecks.ThrowIfNullNamed(lowFrequencyLiftControllerFactory, "lowFrequencyLiftControllerFactory");
            ArgumentChecks.ThrowIfNullNamed(highFrequencyLiftControllerFactory, "highFrequencyLiftControllerFactory");


            _filtersViewFactory = filtersViewFactory;
            _filterSetTypeControllerFactory = filterSetTypeControllerFactory;
            _boxFilterControllerFactory = boxFilterControllerFactory;
            _lowFrequencyFilterControllerFactory = lowFrequencyFilterControllerFactory;
            _model = model;
            _lowFrequencyLiftControllerFactory = lowFrequencyLiftControllerFactory;
            _highFrequencyLiftControllerFactory = highFrequencyLiftControllerFactory;

            // CreateFiltersView has to run first because every later step reads _filtersView;
            // moved down, the later factories would receive null and the controller constructors
            // would throw.
            CreateFiltersView();
            CreateFilterSetTypeController();
            CreateLowFrequencyFilterController();
            CreateBoxFilterControllers();
            CreateSecondaryControllers();
            // Attached only after all children exist, so a Changed event can't reconcile a
            // half-built panel.
            _model.Changed += HandleModelUpdateViewWithFilterDisplayNamesDueToGuiLoaded; 
        }

        /// <summary>
        /// Reconciles box filter handles with the model by comparing counts. Example: the model has
        /// 5 filters and the panel shows 3 views, so handles are added for Filters[3] and
        /// Filters[4]. With 5 views and 3 filters, count is 2, the panel is asked for
        /// LowFrequencyUpRequested(2), and the handles at indices 3 and 4 are disposed and removed.
        /// Equal counts change nothing.
        /// </summary>
        void HandleModelUpdateViewWithFilterDisplayNamesDueToGuiLoaded()
        {
            int recontrueFiltersCount = _model.Filters.Count;
            // The view count is the reference, so boxFilterControllers must hold exactly as many
            // handles as there are views, or GetRange below throws.
            int hfmControllersCount = _filtersView.HighFrequencyFilterViews.Count();
            if(hfmControllersCount < recontrueFiltersCount)
            {
                for(int i = hfmControllersCount; i < recontrueFiltersCount; i++)
                {
                    AddControllerForFilterFromModelList(_model.Filters[i]);
                }
            }
            else if(hfmControllersCount > recontrueFiltersCount)
            {
                int count = hfmControllersCount - recontrueFiltersCount;
                _filtersView.LowFrequencyUpRequested(count);
                // Handles are disposed before RemoveRange so each can detach its subscriptions
                // while it is still reachable.
                boxFilterControllers.GetRange(recontrueFiltersCount, count).ForEach(h => h.Dispose());
                boxFilterControllers.RemoveRange(recontrueFiltersCount, count);
             }
        }

        private void CreateBoxFilterControllers()
        {
            foreach (var filter in _model.Filters)
            {
                AddControllerForFilterFromModelList(filter);
            }
        }

        /// <summary>
        /// Keeps list and panel in the same order: the handle is stored and its View appended in a
        /// single step.
        /// </summary>
        private void AddControllerForFilterFromModelList(IFilterItem filter)
        {
            var boxFilter = _boxFilterControllerFactory.Create(filter, _model.SelectedSet);
            boxFilterControllers.Add(boxFilter);
            _filtersView.AddHighFrequencyFilterViews(new object[] { boxFilter.View });
        }

        private void CreateLowFrequencyFilterController()
        {
            // The session is bound to the model's active filter and selected set, and it builds
            // its view inside this call.
            _lowFrequencyFilterController = _lowFrequencyFilterControllerFactory.CreateSession(_model.ActiveFilter, _model.SelectedSet);
            // The panel receives the session's Handle object, which is the view the session
            // created.
            _filtersView.Apply(_lowFrequencyFilterController.Handle);
        }

        private void CreateFiltersView()
        {
            _filtersView = _filtersViewFactory.GetPanel();
        }
        
        PanelView        _filterSetTypeController;
        PanelController m_highFrequencyLiftController;
        FilterResult m_lowFrequencyLiftController;

        private void CreateFilterSetTypeController()
        {
            // The panel is passed in, so this controller and the panel share event subscriptions
            // until Dispose.
            _filterSetTypeController = _filterSetTypeControllerFactory.Build(_filtersView);
        }

        private void CreateSecondaryControllers()
        {
            m_lowFrequencyLiftController = _lowFrequencyLiftControllerFactory.Resolve(_filtersView);
            m_highFrequencyLiftController = _highFrequencyLiftControllerFactory.Make(_filtersView);
        }

        public void Dispose()
        {
            // Unsubscribing first stops the count reconciliation from running while the children
            // are torn down.
            _model.Changed -= HandleModelUpdateViewWithFilterDisplayNamesDueToGuiLoaded;
            _lowFrequencyFilterController.Dispose();
            foreach (var controller in boxFilterControllers)
            {
                controller.Dispose();
            }
            m_lowFrequencyLiftController.Dispose();
            m_highFrequencyLiftController.Dispose();
            _filterSetTypeController.Dispose();
        }

        /// <summary>
        /// SupportedFrameworks reports only WPF, so this always throws.
        /// </summary>
        public object GetFormsView()
        {
            throw new InvalidOperationException("This controller only provides a wpf view!");
        }

        public object GetWpfView()
        {
            // The WPF view is the panel's DataContext, not the panel object itself.
            return _filtersView.DataContext;
        }

        public UiFramework SupportedFrameworks
        {
            get { return UiFramework.Wpf; }
        }

        public string Title
        {
            get { return "Filters"; }
        }
        readonly IPanelMaker _highFrequencyLiftControllerFactory;
        readonly IResultResolver _lowFrequencyLiftControllerFactory;
        readonly ISessionFactory _lowFrequencyFilterControllerFactory;
        readonly IFilterCreator _boxFilterControllerFactory;
        readonly IViewBuilder _filterSetTypeControllerFactory;
        readonly IFilterPanelProvider _filtersViewFactory;
        readonly IFilterController _model;
        /// <summary>
        /// Not readonly because CreateFiltersView assigns it after the constructor has stored the
        /// factories.
        /// </summary>
        IFilterPanel _filtersView;
        ISession _lowFrequencyFilterController;
        /// <summary>
        /// Exposes the same panel instance the children were bound to.
        /// </summary>
        internal IFilterPanel FiltersView { get { return _filtersView; } }
    }
}
