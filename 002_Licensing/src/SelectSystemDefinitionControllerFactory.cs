/*
 * Keeps every dependency of SelectSystemDefinitionController and builds a new controller from them
 * on each CreateController call, in the order its constructor takes. It is exported for
 * composition and checks no argument itself; nulls are rejected by the controller's constructor
 * when CreateController runs. That constructor runs the name lookup and opens a query session, so
 * each call reaches the database and may show the database error box.
 */
namespace Licensing
{
	using System.ComponentModel.Composition;
	using s4fgi;
	using s4gco;
	using s4syno;
	using s4sy;
	using global::Geometry;
	using App.Ui;
	using BRASATRA.Focus.GUI.Interfaces;

	/// <summary>
	/// Factory for <see cref="SelectSystemDefinitionController"/>
	/// </summary>
	[Export]
	internal class SelectSystemDefinitionControllerFactory : ISourceFactory
	{
		#region Dependencies


		private readonly IMultiSessionFactory queryModelFactory;
		private readonly ISelectSystemDefinitionViewFactory viewFactory;
		private readonly IResettable databaseErrorMessageBoxController;
		private readonly IModalHostControllerFactory modalHostControllerFactory;
		private readonly IModelViewBindingFactory searchTermBoxControllerFactory;
		private readonly IFlagFilterPresenterFactory itemSearchPrefilterViewControllerFactory;
		private readonly IItemListControllerFactory queryResultsControllerFactory;
		private readonly IFlagFilterViewFactory flagFilterViewFactory;
		private readonly IItemSelectionSyncFactory flagFilterControllerFactory;
		private readonly IStandardQueryFactory standardQueryObjectFactory;
		/// <summary>
		/// This name holder is shared by every controller built here. Its Text picks each
		/// controller's starting item, and each controller writes the chosen item's name back into
		/// it.
		/// </summary>
		private readonly INamed createSoundSourceItemSelection;
		private readonly IBuilderG scrollItemSelectionControllerFactory;
		private readonly IItemPageLocatorFactory queryPageOfItemFactory;
		#endregion


		#region Ctor(s) & Dtor

		public SelectSystemDefinitionControllerFactory(IMultiSessionFactory queryModelFactory, ISelectSystemDefinitionViewFactory viewFactory, IResettable databaseErrorMessageBoxController, IModalHostControllerFactory modalHostControllerFactory, IModelViewBindingFactory searchTermBoxControllerFactory, IFlagFilterPresenterFactory itemSearchPrefilterViewControllerFactory, IItemListControllerFactory queryResultsControllerFactory, IFlagFilterViewFactory flagFilterViewFactory, IItemSelectionSyncFactory flagFilterControllerFactory, IStandardQueryFactory standardQueryObjectFactory, INamed createSoundSourceItemSelection, IBuilderG scrollItemSelectionControllerFactory, IItemPageLocatorFactory queryPageOfItemFactory)
		{
			this.queryModelFactory = queryModelFactory;
			this.viewFactory = viewFactory;
			this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
			this.modalHostControllerFactory = modalHostControllerFactory;
			this.searchTermBoxControllerFactory = searchTermBoxControllerFactory;
			this.itemSearchPrefilterViewControllerFactory = itemSearchPrefilterViewControllerFactory;
			this.queryResultsControllerFactory = queryResultsControllerFactory;
			this.flagFilterViewFactory = flagFilterViewFactory;
			this.flagFilterControllerFactory = flagFilterControllerFactory;
			this.standardQueryObjectFactory = standardQueryObjectFactory;
			this.createSoundSourceItemSelection = createSoundSourceItemSelection;
			this.scrollItemSelectionControllerFactory = scrollItemSelectionControllerFactory;
			this.queryPageOfItemFactory = queryPageOfItemFactory;
		}
		#endregion
		/// <summary>
		/// Returns the concrete type, so callers reach GetResult and Dispose directly. The caller
		/// must Dispose the controller to release its query session.
		/// </summary>
		public SelectSystemDefinitionController CreateController()
		{
			return new SelectSystemDefinitionController(queryModelFactory, viewFactory, databaseErrorMessageBoxController, modalHostControllerFactory, searchTermBoxControllerFactory, itemSearchPrefilterViewControllerFactory, queryResultsControllerFactory, flagFilterViewFactory, flagFilterControllerFactory, standardQueryObjectFactory, createSoundSourceItemSelection, scrollItemSelectionControllerFactory, queryPageOfItemFactory);
		}
	}
}
