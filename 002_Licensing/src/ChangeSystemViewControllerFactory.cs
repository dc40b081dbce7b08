/*
 * Holds every dependency of ChangeSystemViewController and passes them to a new controller on each
 * CreateController call. It is exported for composition, so the container supplies the constructor
 * arguments. No argument is checked here; nulls are rejected only when CreateController runs the
 * controller's constructor. That constructor may also show the database error box or throw when no
 * sound source is selected.
 */
namespace Licensing
{
	using System.ComponentModel.Composition;
	using BRASATRA.Focus.Sync;
	using s4fgi;
	using s4gco;
	using s4sy;
	using s4syno;
	using global::Geometry;

	using BRASATRA.Focus.GUI.Interfaces;
	using App.Ui;

	/// <summary>
	/// The export carries no contract type, so consumers import this concrete factory rather than
	/// IReleaseFactory.
	/// </summary>
	[Export]
	internal class ChangeSystemViewControllerFactory : IReleaseFactory
	{
		#region Dependencies

		private readonly IChangeSystemViewFactory changeSystemViewFactory;
		private readonly IStateApplier changeSelectedSoundSourceTo;
		private readonly IResettable databaseErrorMessageBoxController;
		private readonly IModalHostControllerFactory modalHostControllerFactory;
		private readonly IModelViewBindingFactory searchTermBoxControllerFactory;
		private readonly IFlagFilterPresenterFactory itemSearchPrefilterViewControllerFactory;
		private readonly IItemListControllerFactory queryResultsControllerFactory;
		private readonly IFlagFilterViewFactory flagFilterViewFactory;
		private readonly IItemSelectionSyncFactory flagFilterControllerFactory;
		private readonly IRefreshable updatePanelLogoToSelectedSoundSource;
		private readonly IPickable getSelectedSoundSource;
		private readonly ISelectable soundSourceIsLinearSubArray;
		private readonly IBuilderG scrollItemSelectionControllerFactory;
		private readonly IItemPageLocatorFactory queryPageOfItemFactory;
		private readonly IMultiSessionFactory queryModelFactory;
        #endregion


        #region Ctor

        /// <summary>
        /// The parameter order differs from the controller's: updatePanelLogoToSelectedSoundSource
        /// comes after flagFilterControllerFactory here but fifth there. CreateController passes
        /// each value in the controller's order.
        /// </summary>
        public ChangeSystemViewControllerFactory(IMultiSessionFactory queryModelFactory, IChangeSystemViewFactory changeSystemViewFactory, IStateApplier changeSelectedSoundSourceTo, IResettable databaseErrorMessageBoxController, IModalHostControllerFactory modalHostControllerFactory, IModelViewBindingFactory searchTermBoxControllerFactory, IFlagFilterPresenterFactory itemSearchPrefilterViewControllerFactory, IItemListControllerFactory queryResultsControllerFactory, IFlagFilterViewFactory flagFilterViewFactory, IItemSelectionSyncFactory flagFilterControllerFactory, IRefreshable updatePanelLogoToSelectedSoundSource, IPickable getSelectedSoundSource, ISelectable soundSourceIsLinearSubArray, IBuilderG scrollItemSelectionControllerFactory, IItemPageLocatorFactory queryPageOfItemFactory)
		{
            this.queryModelFactory = queryModelFactory;
			this.changeSystemViewFactory = changeSystemViewFactory;
			this.changeSelectedSoundSourceTo = changeSelectedSoundSourceTo;
			this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
			this.modalHostControllerFactory = modalHostControllerFactory;
			this.searchTermBoxControllerFactory = searchTermBoxControllerFactory;
			this.itemSearchPrefilterViewControllerFactory = itemSearchPrefilterViewControllerFactory;
			this.queryResultsControllerFactory = queryResultsControllerFactory;
			this.flagFilterViewFactory = flagFilterViewFactory;
			this.flagFilterControllerFactory = flagFilterControllerFactory;
			this.updatePanelLogoToSelectedSoundSource = updatePanelLogoToSelectedSoundSource;
			this.getSelectedSoundSource = getSelectedSoundSource;
			this.soundSourceIsLinearSubArray = soundSourceIsLinearSubArray;
			this.scrollItemSelectionControllerFactory = scrollItemSelectionControllerFactory;
			this.queryPageOfItemFactory = queryPageOfItemFactory;
		}
		#endregion


		#region Methods
		/// <summary>
		/// Each call builds a new controller with its own query session, which the caller must
		/// Dispose. A LocalServerException during construction does not reach this caller; the
		/// returned controller simply does nothing on Show.
		/// </summary>
		public IRelease CreateController()
		{
			return new ChangeSystemViewController(this.queryModelFactory, this.changeSystemViewFactory, this.changeSelectedSoundSourceTo, this.databaseErrorMessageBoxController, this.updatePanelLogoToSelectedSoundSource, this.modalHostControllerFactory, this.searchTermBoxControllerFactory, this.itemSearchPrefilterViewControllerFactory, this.queryResultsControllerFactory, this.flagFilterViewFactory, this.flagFilterControllerFactory, this.getSelectedSoundSource, this.soundSourceIsLinearSubArray, this.scrollItemSelectionControllerFactory, this.queryPageOfItemFactory);
		}
		#endregion
	}
}
