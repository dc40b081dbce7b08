/*
 * Runs a modal dialog in which the user searches the item database and applies the chosen item to
 * the currently selected sound source. The constructor creates a query session and wires the
 * search box, prefilter, result list and flag filter around it. When
 * soundSourceIsLinearSubArray.IsMainSource accepts the selected source, it first adds three
 * loudspeaker flags to the filter. A database error during setup shows the error box and leaves
 * the controller inert, so Show then does nothing. Choosing an item applies the change, refreshes
 * the panel logo and closes. Cancel or a host close only closes and clears the selection.
 */
namespace Licensing
{
	using System;
	using System.Linq;
	using Castle.Core.Internal;
	using BRASATRA.Focus;
	using s4fgi;
	using s4gco;
	using s4syno;
	using s4sy;
	using global::Geometry;
	using App.Ui;

	using BRASATRA.Focus.GUI.Interfaces;

	internal class ChangeSystemViewController : IRelease, IDisposable
	{
		#region Dependencies

		private readonly IChangeSystemView view;
		private readonly IStateApplier changeSelectedSoundSourceTo;
		private readonly IResettable databaseErrorMessageBoxController;
		private readonly IRefreshable updatePanelLogoToSelectedSoundSource;
		private readonly IItemPageLocatorFactory queryPageOfItemFactory;
		/// <summary>
		/// Set only when setup hit a LocalServerException. In that case view, modalHost and the
		/// event handlers are never assigned, so only Show and Dispose may be called.
		/// </summary>
		private readonly bool databaseError;
		private readonly IModalHostController modalHost;
		private readonly IMultiSession queryModel;
		/// <summary>
		/// These flags are added to the filter for accepted sources and are also handed to the flag
		/// filter controller.
		/// </summary>
		private readonly Flag[] loudspeakerFlags = new Flag[]
		{
			new Flag("soundSourceType", "Loudspeaker"),
			new Flag("hasExternals", "false"),
			new Flag("enableForSubArrays", "true"),
		};

		#endregion


		#region Ctor(s) & Dtor

		public ChangeSystemViewController(IMultiSessionFactory queryModelFactory, IChangeSystemViewFactory changeSystemViewFactory, IStateApplier changeSelectedSoundSourceTo, IResettable databaseErrorMessageBoxController, IRefreshable updatePanelLogoToSelectedSoundSource, IModalHostControllerFactory modalHostControllerFactory, IModelViewBindingFactory searchTermBoxControllerFactory, IFlagFilterPresenterFactory itemSearchPrefilterViewControllerFactory, IItemListControllerFactory queryResultsControllerFactory, IFlagFilterViewFactory flagFilterViewFactory, IItemSelectionSyncFactory flagFilterControllerFactory, IPickable getSelectedSoundSource, ISelectable soundSourceIsLinearSubArray, IBuilderG scrollItemSelectionControllerFactory, IItemPageLocatorFactory queryPageOfItemFactory)
		{
			ArgumentGuard.ThrowIfNullNamed(queryModelFactory, nameof(queryModelFactory));
			ArgumentGuard.ThrowIfNullNamed(changeSystemViewFactory, nameof(changeSystemViewFactory));
			ArgumentGuard.ThrowIfNullNamed(changeSelectedSoundSourceTo, nameof(changeSelectedSoundSourceTo));
			ArgumentGuard.ThrowIfNullNamed(databaseErrorMessageBoxController, nameof(databaseErrorMessageBoxController));
			ArgumentGuard.ThrowIfNullNamed(updatePanelLogoToSelectedSoundSource, nameof(updatePanelLogoToSelectedSoundSource));
			ArgumentGuard.ThrowIfNullNamed(modalHostControllerFactory, nameof(modalHostControllerFactory));
			ArgumentGuard.ThrowIfNullNamed(searchTermBoxControllerFactory, nameof(searchTermBoxControllerFactory));
			ArgumentGuard.ThrowIfNullNamed(itemSearchPrefilterViewControllerFactory, nameof(itemSearchPrefilterViewControllerFactory));
			ArgumentGuard.ThrowIfNullNamed(queryResultsControllerFactory, nameof(queryResultsControllerFactory));
			ArgumentGuard.ThrowIfNullNamed(flagFilterViewFactory, nameof(flagFilterViewFactory));
			ArgumentGuard.ThrowIfNullNamed(flagFilterControllerFactory, nameof(flagFilterControllerFactory));
			ArgumentGuard.ThrowIfNullNamed(getSelectedSoundSource, nameof(getSelectedSoundSource));
			ArgumentGuard.ThrowIfNullNamed(soundSourceIsLinearSubArray, nameof(soundSourceIsLinearSubArray));
			ArgumentGuard.ThrowIfNullNamed(scrollItemSelectionControllerFactory, nameof(scrollItemSelectionControllerFactory));
			ArgumentGuard.ThrowIfNullNamed(queryPageOfItemFactory, nameof(queryPageOfItemFactory));

			this.updatePanelLogoToSelectedSoundSource = updatePanelLogoToSelectedSoundSource;
			this.queryPageOfItemFactory = queryPageOfItemFactory;

			IModelViewBinding searchTermBox;
			IFlagFilterPresenter prefilter;
			IItemListController queryResults;
			ISelectionBinding flagFilter;
			// Every step that touches the database sits inside this try. A database error (LocalServerException) shows
			// the error box and ends construction early.
			try
			{
				// The session is created first because every later component reads its filters,
				// selection, pagination or server state.
				this.queryModel = queryModelFactory.Create(false, null, null);

				searchTermBox = searchTermBoxControllerFactory.CreateModelViewBinding(this.queryModel.SearchTermBoxFilter);
				prefilter = itemSearchPrefilterViewControllerFactory.CreateFlagFilterPresenter(queryModel.FlagFilter, this.queryModel.ManufacturerFilter, this.queryModel.LocalServerState);
				// CreateQueryPage is called here and again for the scroll controller, so each gets
				// its own locator.
				queryResults = queryResultsControllerFactory.CreateItemListController(this.queryModel.Selection, this.queryModel.LocalServerState, this.queryModel.Pagination, this.queryModel.ItemsOnCurrentPage, this.CreateQueryPage());

				// Flags are applied before the flag filter controller is created, so the filter
				// starts with them already active. If no source is selected, the exception raised
				// here is not a database error (LocalServerException) and escapes the constructor.
				this.ApplySubArrayFlags(getSelectedSoundSource, soundSourceIsLinearSubArray);
				flagFilter = flagFilterControllerFactory.CreateItemSelectionSync(this.loudspeakerFlags, this.queryModel.FlagFilter, flagFilterViewFactory.Create());
			}
			catch (LocalServerException)
			{
				// The flag turns Show into a no-op, because the fields assigned after this try are
				// never set.
				databaseErrorMessageBoxController.Show();
				this.databaseError = true;
				return;
			}
			catch (Exception)
			{
				// Any other failure, including a missing selected source, disposes the session
				// before rethrowing.
				this.queryModel?.Dispose();
				throw;
			}

			this.view = changeSystemViewFactory.Create();
			this.changeSelectedSoundSourceTo = changeSelectedSoundSourceTo;
			this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
			// The modal host wraps the view's visual, and its title comes from
			// Strings.ChangeSystemViewTitle.
			this.modalHost = modalHostControllerFactory.Create(new ModalHostSettings(Strings.ChangeSystemViewTitle, this.view.View, "ChangeSystem", false));

			this.view.ShowSearchTermFilterView(searchTermBox.CurrentValue);
			this.view.ShowPrefilterView(prefilter.View);
			this.view.ShowQueryResultView(queryResults.ViewModel);
			this.view.ShowFlagFilterView(flagFilter.oxjm);

			scrollItemSelectionControllerFactory.Create(queryModel.ItemsOnCurrentPage, queryModel.Pagination, queryModel.Selection, this.CreateQueryPage(), queryResults.GetView());
			queryResults.ItemSelected += this.OnItemChosen;

			this.view.UseSelectedItems += this.OnUseSelectedItems;
			this.view.CancelSelection += this.Close;
			this.queryModel.Selection.SelectionChanged += this.OnSelectionChanged;

			// Closing the host by any other route also runs Close, which clears the selection.
			this.modalHost.Closed += this.Close;
		}
		#endregion


		#region Methods
		public void Show()
		{
			// After a setup database error there is no modal host to show.
			if (this.databaseError)
			{
				return;
			}

			this.modalHost.ShowDialog();
		}
		public void Dispose()
		{
			// queryModel is null when the session factory itself threw, so the null check is
			// required here.
			this.queryModel?.Dispose();
		}
		#endregion


		#region Utility
		private IItemPageLocator CreateQueryPage()
		{
			return this.queryPageOfItemFactory.CreateItemPageLocator(this.queryModel.LocalServer, this.queryModel.FlagFilter, this.queryModel.ManufacturerFilter, this.queryModel.SearchTermBoxFilter, this.queryModel.Pagination);
		}

		private void ApplySubArrayFlags(IPickable getSelectedSoundSource, ISelectable soundSourceIsLinearSubArray)
		{
			IPanelModel soundSource;
			// A plain Exception is thrown when nothing is selected. It is not a
			// LocalServerException, so the constructor disposes the session and rethrows it.
			if (!getSelectedSoundSource.TryFindSelectedSource(out soundSource))
			{
				throw new Exception("No soundsource selected.");
			}
			// Sources that IsMainSource rejects leave the filter as the session created it.
			if (!soundSourceIsLinearSubArray.IsMainSource(soundSource))
			{
				return;
			}
			foreach (var flag in this.loudspeakerFlags)
			{
				this.queryModel.FlagFilter.AddFlag(flag);
			}
		}

		private void OnItemChosen(IQueryResult item)
		{
			this.SelectItem(item, this.IsLoudspeakerQuery());
		}

		private void OnUseSelectedItems()
		{
			// Single throws unless exactly one item is selected. The use button is enabled
			// whenever at least one item is selected.
			this.SelectItem(this.queryModel.Selection.SelectedItems.Single(), this.IsLoudspeakerQuery());
		}

		private bool IsLoudspeakerQuery()
		{
			// The result is passed to ApplyChange as isLinearSubArray, so it follows whatever
			// flags are active at the moment of choosing. Matching relies on Flag equality.
			return this.queryModel.FlagFilter.Flags.Contains(new Flag("soundSourceType", "Loudspeaker"));
		}

		/// <summary>
		/// The order is: apply the change, refresh the logo, then close. The logo refresh and close
		/// run even when ApplyChange has hit a database error (LocalServerException) and shown the error box.
		/// </summary>
		private void SelectItem(IQueryResult item, bool isLinearSubArray)
		{
			this.ChangeSoundSource(item, isLinearSubArray);
			this.UpdateLogo();
			this.Close();
		}

		/// <summary>
		/// Only LocalServerException is caught here. Any other exception from ApplyChange leaves
		/// the event handler and skips the logo refresh and close.
		/// </summary>
		private void ChangeSoundSource(IQueryResult item, bool isLinearSubArray)
		{
			try
			{
				changeSelectedSoundSourceTo.ApplyChange(item, isLinearSubArray);
			}
			catch (LocalServerException)
			{
				this.databaseErrorMessageBoxController.Show();
			}
		}

		private void UpdateLogo()
		{
			this.updatePanelLogoToSelectedSoundSource.UpdateLogo();
		}

		private void OnSelectionChanged()
		{
			// A null SelectedItems counts as no selection and disables the use button.
			this.view.EnableUseSelectedItems(this.queryModel.Selection.SelectedItems?.Any() == true);
		}

		private void Close()
		{
			this.modalHost.Close();
			// The selection is cleared after the host closes, on every close path.
			this.queryModel.Selection.ClearSelection();
		}
		#endregion
	}
}
