/*
 * Runs the modal dialog that lets the user pick a system definition from the item database and
 * reports the pick as a SoundSourceSelectionResult. The constructor looks up the item named by
 * createSoundSourceItemSelection.Text and starts a query session around it. It then wires the
 * search box, prefilter, result list and a loudspeaker flag filter to that session and the view.
 * GetResult shows the dialog and returns what OnItemChosen stored; cancelling leaves it unset. A
 * setup database error shows the error box, and GetResult then returns a null result without
 * showing anything. Choosing an item also writes its name back into
 * createSoundSourceItemSelection.Text.
 */
namespace Licensing
{
    using System;
    using System.Linq;
    using Castle.Core.Internal;
    using BRASATRA.Focus;
    using BRASATRA.Focus.GUI.Interfaces;
    using S4.Core;
    using s4fgi;
    using s4gco;
    using s4syno;
    using s4sy;
    using global::Geometry;
    using App.Ui;

    /// <summary>
    /// The class controlling the select sound source dialog window
    /// </summary>
    internal class SelectSystemDefinitionController : ISourceHandle, IDisposable
    {
        #region Fields

        private readonly INamed createSoundSourceItemSelection;
        private readonly IItemPageLocatorFactory queryPageOfItemFactory;
        private readonly ISelectSystemDefinitionView view;
        private readonly IModalHostController modalHost;
        private readonly IMultiSession queryModel;
        /// <summary>
        /// Set only on a setup LocalServerException. view and modalHost then stay unassigned, so
        /// GetResult checks this first.
        /// </summary>
        private readonly bool databaseError;

        #endregion


        #region Caches & Backing Fields

        /// <summary>
        /// Written only by OnItemChosen and never reset. It stays null if the dialog closes without
        /// a choice.
        /// </summary>
        private SoundSourceSelectionResult result;

        #endregion


        #region Ctor(s) & Dtor

        public SelectSystemDefinitionController(IMultiSessionFactory queryModelFactory, ISelectSystemDefinitionViewFactory viewFactory, IResettable databaseErrorMessageBoxController, IModalHostControllerFactory modalHostControllerFactory, IModelViewBindingFactory searchTermBoxControllerFactory, IFlagFilterPresenterFactory itemSearchPrefilterViewControllerFactory, IItemListControllerFactory queryResultsControllerFactory, IFlagFilterViewFactory flagFilterViewFactory, IItemSelectionSyncFactory flagFilterControllerFactory, IStandardQueryFactory standardQueryObjectFactory, INamed createSoundSourceItemSelection, IBuilderG scrollItemSelectionControllerFactory, IItemPageLocatorFactory queryPageOfItemFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(queryModelFactory, nameof(queryModelFactory));
            ArgumentGuard.ThrowIfNullNamed(viewFactory, nameof(viewFactory));
            ArgumentGuard.ThrowIfNullNamed(databaseErrorMessageBoxController, nameof(databaseErrorMessageBoxController));
            ArgumentGuard.ThrowIfNullNamed(modalHostControllerFactory, nameof(modalHostControllerFactory));
            ArgumentGuard.ThrowIfNullNamed(searchTermBoxControllerFactory, nameof(searchTermBoxControllerFactory));
            ArgumentGuard.ThrowIfNullNamed(itemSearchPrefilterViewControllerFactory, nameof(itemSearchPrefilterViewControllerFactory));
            ArgumentGuard.ThrowIfNullNamed(queryResultsControllerFactory, nameof(queryResultsControllerFactory));
            ArgumentGuard.ThrowIfNullNamed(flagFilterViewFactory, nameof(flagFilterViewFactory));
            ArgumentGuard.ThrowIfNullNamed(flagFilterControllerFactory, nameof(flagFilterControllerFactory));
            ArgumentGuard.ThrowIfNullNamed(standardQueryObjectFactory, nameof(standardQueryObjectFactory));
            ArgumentGuard.ThrowIfNullNamed(createSoundSourceItemSelection, nameof(createSoundSourceItemSelection));
            ArgumentGuard.ThrowIfNullNamed(scrollItemSelectionControllerFactory, nameof(scrollItemSelectionControllerFactory));
            ArgumentGuard.ThrowIfNullNamed(queryPageOfItemFactory, nameof(queryPageOfItemFactory));

            this.createSoundSourceItemSelection = createSoundSourceItemSelection;
            this.queryPageOfItemFactory = queryPageOfItemFactory;

            IModelViewBinding searchTermBox;
            IFlagFilterPresenter prefilter;
            IItemListController queryResults;
            ISelectionBinding flagFilter;
            // Only LocalServerException is handled below, and any other exception leaves the
            // constructor.
            try
            {
                // Run takes the first match for the name. The result is handed to the query
                // model as its starting item.
                IQueryResult currentDefinition = standardQueryObjectFactory.CreateForName(createSoundSourceItemSelection.Text).Run();

                this.queryModel = queryModelFactory.Create(false, null, currentDefinition);

                searchTermBox = searchTermBoxControllerFactory.CreateModelViewBinding(this.queryModel.SearchTermBoxFilter);
                prefilter = itemSearchPrefilterViewControllerFactory.CreateFlagFilterPresenter(this.queryModel.FlagFilter, this.queryModel.ManufacturerFilter, this.queryModel.LocalServerState);

                queryResults = queryResultsControllerFactory.CreateItemListController(this.queryModel.Selection, this.queryModel.LocalServerState, this.queryModel.Pagination, this.queryModel.ItemsOnCurrentPage, this.CreateQueryPage());

                // These are the same three flags ChangeSystemViewController uses. Here they go
                // only to the flag filter controller and are not added to the filter beforehand.
                Flag[] flags = new Flag[]
                {
                    new Flag("soundSourceType", "Loudspeaker"),
                    new Flag("hasExternals", "false"),
                    new Flag("enableForSubArrays", "true"),
                };

                flagFilter = flagFilterControllerFactory.CreateItemSelectionSync(flags, this.queryModel.FlagFilter, flagFilterViewFactory.Create());
            }
            catch (LocalServerException ex)
            {
                System.Console.WriteLine(ex.Message);
                databaseErrorMessageBoxController.Show();
                databaseError = true;
                return;
            }

            this.view = viewFactory.Create();
            this.modalHost = modalHostControllerFactory.Create(new ModalHostSettings(Strings.InsertSystemDefintionTitle, this.view.View, "CreateSoundSource", false));
            // Subscribed before the views are shown, so closing through the host also clears the
            // selection.
            this.modalHost.Closed += this.Close;

            this.view.ShowSearchTermFilterView(searchTermBox.CurrentValue);
            this.view.ShowPrefilterView(prefilter.View);
            this.view.ShowQueryResultView(queryResults.ViewModel);
            this.view.ShowFlagFilterView(flagFilter.oxjm);

            scrollItemSelectionControllerFactory.Create(queryModel.ItemsOnCurrentPage, queryModel.Pagination, queryModel.Selection, CreateQueryPage(), queryResults.GetView());

            queryResults.ItemSelected += this.OnItemChosen;
            this.queryModel.Selection.SelectionChanged += this.OnSelectionChanged;
            this.view.UseSelectedItems += this.OnUseSelectedItems;
            this.view.CancelSelection += this.Close;
            // Called once directly so the use button starts in the state that matches the initial
            // selection.
            this.OnSelectionChanged();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Opens the dialog and returns the system definition the user selected
        /// </summary>
        public Optional<IRecord> GetResult()
        {
            if (databaseError)
            {
                return (SoundSourceSelectionResult)null;
            }

            // result is returned as it stands once ShowDialog returns.
            this.modalHost.ShowDialog();

            return this.result;
        }



        public void Dispose()
        {
            this.queryModel?.Dispose();
        }

        private IItemPageLocator CreateQueryPage()
        {
            return this.queryPageOfItemFactory.CreateItemPageLocator(this.queryModel.LocalServer, this.queryModel.FlagFilter, this.queryModel.ManufacturerFilter, this.queryModel.SearchTermBoxFilter, this.queryModel.Pagination);
        }

        private void OnItemChosen(IQueryResult item)
        {
            this.createSoundSourceItemSelection.Text = item.Name;
            // The flag is true exactly when the loudspeaker flag is active in the filter at the
            // moment of choosing.
            bool isLinearSubArray = this.queryModel.FlagFilter.Flags.Contains(new Flag("soundSourceType", "Loudspeaker"));
            this.result = new SoundSourceSelectionResult(item, isLinearSubArray);
            this.Close();
        }

        private void OnUseSelectedItems()
        {
            // First is used, not Single, so with several selected items only the first counts.
            // With none selected, First throws; the use button is enabled only while something is
            // selected.
            var item = this.queryModel.Selection.SelectedItems.First();
            this.OnItemChosen(item);
        }

        private void OnSelectionChanged()
        {
            this.view.EnableUseSelectedItems(this.queryModel.Selection.SelectedItems?.Any() == true);
        }

        private void Close()
        {
            this.modalHost.Close();
            this.queryModel.Selection.ClearSelection();
        }
        #endregion
    }
}
