/*
 * Builds the dialogs, view models and helpers for three areas: system definition bundles, project
 * messages and moving the active sound sources. Exported factories hold their services and create
 * a new controller, item or view model on each call. A bundle id or path becomes an IImageInfo,
 * either through the local item lookups or by reading a bundle. ImportSystemDefinitionsController
 * lists those items, applies the importable ones and drops each from its list once applied.
 * Project messages go from a disposable source into sorted view rows and a warning indicator.
 * ActiveSourceMover moves and rotates the active sources using step sizes that all movers from the
 * same factory share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Focus.DerivedModel;


namespace Licensing
{
	/// <summary>
	/// Renders a white preview bitmap of the project and adds the top view's colour legend when
	/// there is data to show.
	/// </summary>
	internal class ProjectPreviewRenderer : IBitmapSource
	{
		private readonly IDocumentState project;
		private readonly IViewPort viewPort;
		private readonly ISettingsSource settings;

		public ProjectPreviewRenderer(IDocumentState
				project,
			    IViewPort viewPort,
			    ISettingsSource settings)
		{
			this.project = project;
			this.viewPort = viewPort;
			this.settings = settings;
		}

		/// <summary>
		/// Creates a new 24-bit RGB bitmap of the requested size and returns it to the caller, who
		/// then owns and disposes it. The Graphics object is disposed before the return, so every
		/// drawing step must stay inside the using block.
		/// </summary>
		public System.Drawing.Bitmap RenderPreview(int width, int height)
		{
			var bitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				using (var brush = new System.Drawing.SolidBrush(System.Drawing.Color.White))
				{
					// The fill starts two pixels outside each edge and is four pixels wider and
					// taller than the bitmap. For width 100 it covers x from -2 to 102, so no edge
					// pixel is left unpainted by rounding or antialiasing.
					graphics.FillRectangle(brush, -2, -2, width + 4, height + 4);
				}

				// The top view's colour legend is drawn only when mapping is on, the project has at
				// least one sound source and the top view has levels; otherwise the preview stays
				// plain white.
				if (settings.MappingOn
					&& project.SoundSources.Count > 0
					&& viewPort.HasTvData)
				{
					viewPort.TopViewLabel.DrawLegend
					(
						graphics,
						width,
						height
					);
				}
			}
			return bitmap;
		}
	}

	/// <summary>
	/// Chooses where an IImageInfo comes from: the local item lookups or a bundle resolved from the
	/// same id.
	/// </summary>
	[System.ComponentModel.Composition.Export]
	internal class SystemDefinitionProvider : IKeyLookup
	{
		private readonly IKeyChecker keyChecker;
		private readonly IItemResolver bundleResolver;
		private readonly IKeyFinder localItemProvider;

		public SystemDefinitionProvider(IKeyChecker
				keyChecker,
			    IKeyFinder localItemProvider,
			    IItemResolver bundleResolver)
		{
			this.keyChecker = keyChecker;
			this.bundleResolver = bundleResolver;
			this.localItemProvider = localItemProvider;
		}

		/// <summary>
		/// When keyChecker.DllExists(id) is false, the id goes to the bundle resolver, which reads
		/// it as a bundle path. Otherwise the local item provider builds the item. Neither branch
		/// is wrapped, so exceptions from the chosen source reach the caller.
		/// </summary>
		public IImageInfo Resolve(string id)
		{
			return !keyChecker.DllExists(id) ? bundleResolver.Resolve(id) : localItemProvider.Get(id);
		}
	}

	/// <summary>
	/// Wraps one record as an importable system definition. It reads the package once in the
	/// constructor and then serves its fields and flags as read-only properties.
	/// </summary>
	internal class SystemDefinitionItem : IImageInfo
	{
		private readonly s4sy.IQueryResult package;
		private readonly s4sy.ICommandObjectFactory commandObjectFactory;
		private readonly s4sy.ILocalServer localServer;
		private readonly IRecordData genSystemBundle;
		private readonly bool isBundleCompatible;
		private readonly bool hasFocusCompatibilityV3;

		/// <summary>
		/// All five arguments are checked for null before anything is stored. The package is built
		/// here once and reused by every property and by Apply, so a failing BuildPackage call
		/// fails construction.
		/// </summary>
		public SystemDefinitionItem
		(
			IRecordData genSystemBundle,
			IRecordLookup itemFromGenSystemBundleFactory,
			s4sy.ICommandObjectFactory commandObjectFactory,
			s4sy.ILocalServer localServer,
			IProjectSettings applicationCustomization)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed
			(
				genSystemBundle,
				"genSystemBundle"
			);
			Validation.ArgumentGuard.ThrowIfNullNamed
			(
				itemFromGenSystemBundleFactory,
				"itemFromGenSystemBundleFactory"
			);
			Validation.ArgumentGuard.ThrowIfNullNamed
			(
				commandObjectFactory,
				"commandObjectFactory"
			);
			Validation.ArgumentGuard.ThrowIfNullNamed
			(
				localServer,
				"localServer"
			);
			Validation.ArgumentGuard.ThrowIfNullNamed
			(
				applicationCustomization,
				"applicationCustomization"
			);

			this.genSystemBundle = genSystemBundle;
			this.localServer = localServer;
			this.commandObjectFactory = commandObjectFactory;
			package = itemFromGenSystemBundleFactory.BuildPackage
			(
				genSystemBundle
			);

			// The compatibility flag is read from the package entry whose key is the application's
			// license file name, and FlagStateConverter turns that string into a bool.
			isBundleCompatible = FlagStateConverter.StringToFlag
			(
				package.Flags[applicationCustomization.LicenseFileName]
			);

			// An ordinal string comparison, so only the exact text "true" sets the flag; "True" or
			// "1" leave it false.
			hasFocusCompatibilityV3 = package.Flags["FocusCompatibilityV3_1_13"] == "true";
		}

		public bool IsBundleCompatible
		{
			get { return isBundleCompatible; }
		}

		public bool HasFocusCompatibilityV3
		{
			get { return hasFocusCompatibilityV3; }
		}

		/// <summary>
		/// ImportSystemDefinitionsController finds importers by this value with Single, so it must
		/// be unique among the items passed to one controller.
		/// </summary>
		public string BundleName
		{
			get { return package.Id; }
		}

		public string BundleId
		{
			get { return genSystemBundle.FileName; }
		}

		public string Version
		{
			get { return package.Name; }
		}

		public string Vendor
		{
			get { return package.Creator; }
		}

		public string Description
		{
			get { return package.Version; }
		}

		/// <summary>
		/// Uses the first image of the package; First throws InvalidOperationException when the
		/// package has no images.
		/// </summary>
		public System.Drawing.Image Thumbnail
		{
			get { return package.Images.First().Picture; }
		}

		/// <summary>
		/// Runs an update command created by the factory against the local server for this item's
		/// package. Nothing in this class records whether it has already been applied.
		/// </summary>
		public void Apply()
		{
			localServer.Execute
			(
				commandObjectFactory.CreateUpdate(),
				package
			);
		}
	}

	/// <summary>
	/// Gives every new SystemDefinitionItem the same record lookup, command factory, local server
	/// and settings. Only the record differs from one item to the next.
	/// </summary>
	[System.ComponentModel.Composition.Export]
	internal class SystemDefinitionItemFactory : IKeyLookupByRecord
	{
		private readonly IRecordLookup recordLookup;
		private readonly s4sy.ICommandObjectFactory commandObjectFactory;
		private readonly s4sy.ILocalServer localServer;
		private readonly IProjectSettings applicationCustomization;

		public SystemDefinitionItemFactory(IRecordLookup
				recordLookup,
			    s4sy.ICommandObjectFactory commandObjectFactory,
			    s4sy.ILocalServer localServer,
			    IProjectSettings applicationCustomization)
		{
			this.localServer = localServer;
			this.applicationCustomization = applicationCustomization;
			this.commandObjectFactory = commandObjectFactory;
			this.recordLookup = recordLookup;
		}

		public IImageInfo Create(IRecordData genSystemBundle)
		{
			return new SystemDefinitionItem
			(
				genSystemBundle: genSystemBundle,
				itemFromGenSystemBundleFactory: recordLookup,
				commandObjectFactory: commandObjectFactory,
				localServer: localServer,
				applicationCustomization: applicationCustomization
			);
		}
	}

	internal partial class ImportSystemDefinitionsController : IStep
	{
		private readonly s4gco.IModalHostControllerFactory modalHostControllerFactory;
		private s4gco.IModalHostController hostController;
		private readonly s4fgi.IImportSystemDefinitionsViewFactory viewFactory;
		/// <summary>
		/// A private copy of the constructor's sequence. Import removes applied entries from it, so
		/// it always holds only the items still waiting to be imported.
		/// </summary>
		private readonly IList<IImageInfo> importers;
		/// <summary>
		/// Stays null until Open runs; Import, ImportAll and UpdateState all use it, so none of
		/// them may run before Open.
		/// </summary>
		private s4fgi.IImportSystemDefinitionsView view;

		public ImportSystemDefinitionsController(s4gco.IModalHostControllerFactory
				modalHostControllerFactory,
			    s4fgi.IImportSystemDefinitionsViewFactory viewFactory,
			    IEnumerable<IImageInfo> importer)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed(modalHostControllerFactory, "modalHostControllerFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(viewFactory, "viewFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(importer, "importer");

			this.modalHostControllerFactory = modalHostControllerFactory;
			this.viewFactory = viewFactory;

			// ToList copies the sequence, so removing items never touches the caller's collection
			// and the source is enumerated only once.
			var items = importer.ToList();
			importers = items;
		}

		/// <summary>
		/// Builds the rows, creates the view, wires the import and close events, prepares the modal
		/// host and then shows it. The events and host must be wired before ShowDialog, or the
		/// dialog's buttons would have no handlers.
		/// </summary>
		public void Open()
		{
			// A deferred LINQ query, so the rows are read from importers whenever the view
			// enumerates them, not at this line.
			var items =
				from item in importers
				select new s4fgi.SystemDefinitionRow
				{
					BundleName = item.BundleName,
					Vendor = item.Vendor,
					BundleId = item.BundleId,
					Description = item.Description,
					Thumbnail = item.Thumbnail,
					IsBundleCompatible = item.IsBundleCompatible,
					HasFocusCompatibilityV3 = item.HasFocusCompatibilityV3,
				};

			view = viewFactory.CreateView(items);

			// The view passes the chosen row's BundleName to Import; the import-all and close
			// requests take no arguments.
			view.ImportRequested += Import;

			view.ImportAllRequested += ImportAll;
			view.CloseRequested += Close;

			var hostSettings = new s4gco.ModalHostSettings
			(
				BRASATRA.Focus.Strings.TitleFormImportSystemDefinitionsFromProject,
				view.ViewHost,
				"ImportUnknownSystemDefinitions",
				false
			);

			hostController = modalHostControllerFactory.Create(hostSettings);

			// Closing the host window, as well as the view's close request, both go through Close.
			hostController.Closed += Close;

			// Runs before the dialog appears so the import action is already disabled when no item
			// is importable.
			UpdateState();

			hostController.ShowDialog();
		}

		/// <summary>
		/// Applies one importer chosen by name, removes it from the pending list and then re-checks
		/// whether anything importable is left.
		/// </summary>
		private void Import
		(
			string name)
		{
			// Single throws InvalidOperationException when no importer, or more than one, has this
			// name.
			var importer = importers.Single(item => item.BundleName == name);
			// The importer is removed only after Apply returns, so it stays in the list when Apply
			// throws, and UpdateState below then counts only what is still pending.
			importer.Apply();

			importers.Remove(item: importer);

			UpdateState();
		}

		private void Close()
		{
			hostController.Close();
		}

		/// <summary>
		/// Closes the dialog first and then imports every item that passes IsImportable, one after
		/// another. Items that fail the check stay in the list and are not applied.
		/// </summary>
		private void ImportAll()
		{
			hostController.Close();

			// ToArray takes a snapshot of the names, because each Import call removes an item from
			// importers, and changing the list while a query enumerates it would throw
			// InvalidOperationException.
			foreach (var name in
				importers.Where(IsImportable)
				.Select(item => item.BundleName)
				.ToArray())
			{
				Import(name);
			}
		}

		/// <summary>
		/// Only ever disables the import action; nothing here enables it again, which holds because
		/// the pending list only shrinks.
		/// </summary>
		private void UpdateState()
		{
			if (!importers.Any(IsImportable))
			{
				view.DisableImport();
			}
		}

		/// <summary>
		/// An item can be imported only when both flags read from its package are true; if either
		/// is false it stays shown but cannot be imported.
		/// </summary>
		private static bool IsImportable
		(
			IImageInfo item)
		{
			return item.HasFocusCompatibilityV3 && item.IsBundleCompatible;
		}
	}

	[System.ComponentModel.Composition.Export]
	internal partial class ImportControllerFactory : IStepFactory
	{
		private readonly s4gco.IModalHostControllerFactory modalHostControllerFactory;
		private readonly s4fgi.IImportSystemDefinitionsViewFactory viewFactory;

		/// <summary>
		/// Checks its two services once, so every controller it creates receives non-null
		/// factories.
		/// </summary>
		public ImportControllerFactory(s4gco.IModalHostControllerFactory modalHostControllerFactory, s4fgi.IImportSystemDefinitionsViewFactory viewFactory)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed(modalHostControllerFactory, "modalHostControllerFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(viewFactory, "viewFactory");

			this.modalHostControllerFactory = modalHostControllerFactory;
			this.viewFactory = viewFactory;
		}

		/// <summary>
		/// Each call creates a new controller over the given sequence; the controller's constructor
		/// rejects a null sequence.
		/// </summary>
		public IStep CreateController(
			IEnumerable<IImageInfo> importers)
		{
			return new ImportSystemDefinitionsController
			(
				modalHostControllerFactory: modalHostControllerFactory,
				viewFactory: viewFactory,
				importer: importers
			);
		}
	}

	/// <summary>
	/// Builds an IImageInfo for a local path in two steps: the path becomes an entry, and the entry
	/// becomes the item.
	/// </summary>
	[System.ComponentModel.Composition.Export]
	internal class LocalItemProvider : IKeyFinder
	{
		private readonly IEntryLookup entryLookup;
		private readonly IItemLookup itemLookup;

		public LocalItemProvider(IEntryLookup
				entryLookup,
			    IItemLookup itemLookup)
		{
			this.entryLookup = entryLookup;
			this.itemLookup = itemLookup;
		}

		/// <summary>
		/// Any exception from either lookup goes straight to the caller.
		/// </summary>
		public IImageInfo Get(string path)
		{
			return itemLookup.Create(entryLookup.CreateFromPath
			(
				path
			));
		}
	}

	/// <summary>
	/// Keeps a status view's warning indicator in step with a messages source created for one item.
	/// It shows warnings while the source has any items.
	/// </summary>
	internal class ProjectMessagesStatusBinding : IDisposable
	{
		private readonly IDisposableSource messagesSource;
		private readonly s4fgi.ISourceEditorStatusView statusView;

		public ProjectMessagesStatusBinding
		(
			IProvider item,
			s4fgi.ISourceEditorStatusView statusView,
			IPayloadFactory messagesViewModelFactory,
			IHandleFactoryF messagesSourceFactory)
		{
			this.statusView = statusView;
			this.statusView.SetModelName(item.Title);

			// The binding creates this source and is its only holder here, so Dispose must both
			// detach from it and dispose it.
			messagesSource = messagesSourceFactory.Create(item);

			// The messages view model is built over the same source, so its list and this status
			// indicator report the same items.
			this.statusView.SetWarningControl(messagesViewModelFactory.CreateMessagesViewModel(messagesSource).ViewData);

			// Called once before subscribing so the indicator matches the source's current items
			// before the first Changed event.
			UpdateStatus();
			messagesSource.Changed += UpdateStatus;
		}

		private void UpdateStatus()
		{
			if (messagesSource.Items.Any())
			{
				statusView.ShowWarnings();
				return;
			}
			statusView.HideWarnings();
		}

		/// <summary>
		/// Detaches the handler before disposing the source, so no Changed event can reach
		/// UpdateStatus after the source is disposed.
		/// </summary>
		public void Dispose()
		{
			messagesSource.Changed -= UpdateStatus;
			messagesSource.Dispose();
		}
	}

	internal partial class ManageSystemDefinitionsController : ITokenHandle, IDisposable
	{
		private readonly s4gco.IModalHostController hostController;
		private readonly IQueueSink systemDefinitionExport;
		private readonly ISelectionSink removeFromLocalDatabase;
		private readonly IResettable databaseErrorMessageBoxController;
		private readonly s4synui.IItemPageLocatorFactory queryPageOfItemFactory;
		private readonly s4fgi.IManageSystemDefinitionsView view;
		/// <summary>
		/// The shared query state: its selection, filters, pagination and current page feed every
		/// sub-controller created in the constructor.
		/// </summary>
		private readonly IMultiSession queryModel;

		/// <summary>
		/// Does all the work up front: checks every argument, creates the view and query model,
		/// builds the search, filter and result controllers, places them in the view, creates the
		/// modal host and wires the events. Show only displays the result.
		/// </summary>
		public ManageSystemDefinitionsController(IMultiSessionFactory
				queryModelFactory,
			    IQueueSink systemDefinitionExport,
			    ISelectionSink removeFromLocalDatabase,
			    s4gco.IModalHostControllerFactory modalHostControllerFactory,
			    s4synui.IItemListControllerFactory queryResultControllerFactory,
				s4synui.IModelViewBindingFactory searchTermBoxControllerFactory,
			    s4synui.IFlagFilterPresenterFactory manufacturerFilterControllerFactory,
			    s4fgi.IManageSystemDefinitionsViewFactory viewFactory,
			    IResettable databaseErrorMessageBoxController,
			    IBuilderG scrollItemSelectionControllerFactory,
			    s4synui.IItemPageLocatorFactory queryPageOfItemFactory)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed(queryModelFactory, "queryModelFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(systemDefinitionExport, "systemDefinitionExport");
			Validation.ArgumentGuard.ThrowIfNullNamed(removeFromLocalDatabase, "removeFromLocalDatabase");
			Validation.ArgumentGuard.ThrowIfNullNamed(modalHostControllerFactory, "modalHostControllerFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(queryResultControllerFactory, "queryResultControllerFactory");

			Validation.ArgumentGuard.ThrowIfNullNamed(searchTermBoxControllerFactory, "searchTermBoxControllerFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(manufacturerFilterControllerFactory, "manufacturerFilterControllerFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(viewFactory, "viewFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(databaseErrorMessageBoxController, "databaseErrorMessageBoxController");
			Validation.ArgumentGuard.ThrowIfNullNamed(scrollItemSelectionControllerFactory, "scrollItemSelectionControllerFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(queryPageOfItemFactory, "queryPageOfItemFactory");

			this.systemDefinitionExport = systemDefinitionExport;
			this.removeFromLocalDatabase = removeFromLocalDatabase;
			this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
			this.queryPageOfItemFactory = queryPageOfItemFactory;
			view = viewFactory.CreateView();

			// The query model is created with the first argument true and the other two null.
			queryModel = queryModelFactory.Create(
				true, null, null
			);
			var searchTermBoxController = searchTermBoxControllerFactory.CreateModelViewBinding(queryModel.SearchTermBoxFilter);

			var manufacturerFilterController = manufacturerFilterControllerFactory.CreateFlagFilterPresenter(
				queryModel.FlagFilter,
				queryModel.ManufacturerFilter,
				queryModel.LocalServerState);

			// Export and Remove are enabled or disabled again on every selection change.
			queryModel.Selection.SelectionChanged += UpdateButtons;

			// The result list and the scroll selection controller each get their own page locator
			// from CreatePageOfItemQuery, both built over the same filters and pagination.
			var queryResultController = queryResultControllerFactory.CreateItemListController(
				queryModel.Selection,
				queryModel.LocalServerState,
				queryModel.Pagination,
				queryModel.ItemsOnCurrentPage,
				CreatePageOfItemQuery()
			);
			var scrollItemSelectionController = scrollItemSelectionControllerFactory.Create(
				queryModel.ItemsOnCurrentPage,
				queryModel.Pagination,
				queryModel.Selection,
				CreatePageOfItemQuery(),
				queryResultController.GetView());

			view.SetSearchBox(searchTermBoxController.CurrentValue);
			view.SetManufacturerFilter(manufacturerFilterController.View);
			view.SetResults(queryResultController.ViewModel);

			hostController = modalHostControllerFactory.Create(new s4gco.ModalHostSettings
				(
					BRASATRA.Focus.Strings.ExportRemoveSystemDefinitionsViewTitle,
					view.ViewHost,
					"ManageSystemDefinitions",
					false
				));

			hostController.Closed += Close;

			view.ExportRequested += ExportSelected;

			view.RemoveRequested += RemoveSelected;

			view.CloseRequested += Close;

			// Sets the initial button state; with nothing selected, both Export and Remove start
			// disabled.
			UpdateButtons();
		}

		public void Show()
		{
			hostController.ShowDialog();
		}

		/// <summary>
		/// Disposes only the query model; the selection handler and the view and host handlers stay
		/// attached.
		/// </summary>
		public void Dispose()
		{
			queryModel.Dispose();
		}

		/// <summary>
		/// Builds a locator that finds items on the local server using the current flag,
		/// manufacturer and search filters together with the pagination.
		/// </summary>
		private s4synui.IItemPageLocator CreatePageOfItemQuery()
		{
			return queryPageOfItemFactory.CreateItemPageLocator(
				queryModel.LocalServer,
				queryModel.FlagFilter,
				queryModel.ManufacturerFilter,
				queryModel.SearchTermBoxFilter,
				queryModel.Pagination
			);
		}

		/// <summary>
		/// Both buttons follow the same rule: they are enabled only while at least one item is
		/// selected. The cast throws InvalidCastException if the selection is not an
		/// IItemCollection.
		/// </summary>
		private void UpdateButtons()
		{
			if (((s4synui.IItemCollection)queryModel.Selection).SelectedItems.Any())
			{
				view.EnableExport();

				view.EnableRemove();
				return;
			}
			view.DisableExport();

			view.DisableRemove();
		}

		/// <summary>
		/// Sends the selected items to the removal sink; exceptions are not caught here.
		/// </summary>
		private void RemoveSelected()
		{
			removeFromLocalDatabase.SendItems(((s4synui.IItemCollection)queryModel.Selection).SelectedItems);
		}

		/// <summary>
		/// Only LocalServerException is turned into the database error message box; any other
		/// exception goes to the caller.
		/// </summary>
		private void ExportSelected()
		{
			try
			{
				systemDefinitionExport.ExportToFolders(((s4synui.IItemCollection)queryModel.Selection).SelectedItems);
			}
			catch (s4syno.LocalServerException)
			{
				databaseErrorMessageBoxController.Show();
			}
		}

		private void Close()
		{
			hostController.Close();
		}
	}

	[System.ComponentModel.Composition.Export]
	internal partial class ManageSystemDefinitionsControllerFactory : ITokenFactory
	{
		private readonly s4gco.IModalHostControllerFactory modalHostControllerFactory;
		private readonly IMultiSessionFactory queryModelFactory;
		private readonly IQueueSink systemDefinitionExport;
		private readonly ISelectionSink removeFromLocalDatabase;
		private readonly s4synui.IItemListControllerFactory queryResultControllerFactory;
		private readonly s4synui.IModelViewBindingFactory searchTermBoxControllerFactory;
		private readonly s4synui.IFlagFilterPresenterFactory manufacturerFilterControllerFactory;
		private readonly s4fgi.IManageSystemDefinitionsViewFactory viewFactory;
		private readonly IResettable databaseErrorMessageBoxController;
		private readonly IBuilderG scrollItemSelectionControllerFactory;
		private readonly s4synui.IItemPageLocatorFactory queryPageOfItemFactory;

		/// <summary>
		/// Only stores the services, with no null checks; the controller's constructor checks them
		/// each time CreateController runs.
		/// </summary>
		public ManageSystemDefinitionsControllerFactory(IMultiSessionFactory
				queryModelFactory,
			    IQueueSink systemDefinitionExport,
			    ISelectionSink removeFromLocalDatabase,
			    s4gco.IModalHostControllerFactory modalHostControllerFactory,
			    s4synui.IItemListControllerFactory queryResultControllerFactory,
				s4synui.IModelViewBindingFactory searchTermBoxControllerFactory,
			    s4synui.IFlagFilterPresenterFactory manufacturerFilterControllerFactory,
			    s4fgi.IManageSystemDefinitionsViewFactory viewFactory,
			    IResettable databaseErrorMessageBoxController,
			    IBuilderG scrollItemSelectionControllerFactory,
			    s4synui.IItemPageLocatorFactory queryPageOfItemFactory)
		{
			this.queryModelFactory = queryModelFactory;
			this.systemDefinitionExport = systemDefinitionExport;
			this.removeFromLocalDatabase = removeFromLocalDatabase;
			this.modalHostControllerFactory = modalHostControllerFactory;

			this.queryResultControllerFactory = queryResultControllerFactory;
			this.searchTermBoxControllerFactory = searchTermBoxControllerFactory;
			this.manufacturerFilterControllerFactory = manufacturerFilterControllerFactory;
			this.viewFactory = viewFactory;
			this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
			this.scrollItemSelectionControllerFactory = scrollItemSelectionControllerFactory;
			this.queryPageOfItemFactory = queryPageOfItemFactory;
		}

		/// <summary>
		/// Each call builds a complete new controller, with its own view, query model and modal
		/// host, so each instance should be disposed after use.
		/// </summary>
		public ITokenHandle CreateController()
		{
			return new ManageSystemDefinitionsController
			(
				queryModelFactory: queryModelFactory,
				systemDefinitionExport: systemDefinitionExport,
				removeFromLocalDatabase: removeFromLocalDatabase,
				modalHostControllerFactory: modalHostControllerFactory,
				queryResultControllerFactory: queryResultControllerFactory,
				searchTermBoxControllerFactory: searchTermBoxControllerFactory,
				manufacturerFilterControllerFactory: manufacturerFilterControllerFactory,
				viewFactory: viewFactory,
				databaseErrorMessageBoxController: databaseErrorMessageBoxController,
				scrollItemSelectionControllerFactory: scrollItemSelectionControllerFactory,
				queryPageOfItemFactory: queryPageOfItemFactory
			);
		}
	}

	/// <summary>
	/// Pushes the project's sound sources and audience zones to a view whenever they change.
	/// Nothing is pushed at construction, so the view shows nothing from here until the first
	/// event.
	/// </summary>
	internal class SoundSourcesChangeWatcher : IDisposable
	{
		private readonly IBatchSink view;
		private readonly IObservableSeries<IPanelModel> projectSoundSources;
		private readonly IDocumentState project;

		public SoundSourcesChangeWatcher(IBatchSink view, IObservableSeries<IPanelModel> projectSoundSources, IDocumentState project)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed(view, "view");
			Validation.ArgumentGuard.ThrowIfNullNamed(projectSoundSources, "projectSoundSources");
			Validation.ArgumentGuard.ThrowIfNullNamed(project, "project");
			this.view = view;
			this.projectSoundSources = projectSoundSources;
			this.project = project;
			this.projectSoundSources.ItemsAdded += OnSoundSourcesChanged;
			this.projectSoundSources.ItemsRemoved += OnSoundSourcesChanged;
			// AreasUpdated is detached in Dispose together with the sound source handlers.
			this.project.AreasUpdated += UpdateAudienceAreas;
		}

		private void UpdateAudienceAreas()
		{
			view.SetAudienceZones(project.AudienceZones);
		}

		/// <summary>
		/// Ignores the added or removed items in the argument and sends the project's whole current
		/// list, so adds and removes are handled the same way.
		/// </summary>
		private void OnSoundSourcesChanged
		(
			IEnumerable<IPanelModel> soundSources)
		{
			UpdateSoundSources();
		}

		private void UpdateSoundSources()
		{
			view.SetSoundSources(project.SoundSourceItems);
		}

		/// <summary>
		/// Detaches all three handlers; the view and project are not disposed here.
		/// </summary>
		public void Dispose()
		{
			projectSoundSources.ItemsAdded -= OnSoundSourcesChanged;
			projectSoundSources.ItemsRemoved -= OnSoundSourcesChanged;
			project.AreasUpdated -= UpdateAudienceAreas;
		}
	}

	/// <summary>
	/// Fills a messages view from a provider and rebuilds the whole list each time the provider
	/// changes.
	/// </summary>
	internal class ProjectMessagesViewModel : IPayloadHandle, IDisposable
	{
		private readonly IDisposableSource messagesProvider;
		private readonly s4fgi.IProjectMessagesView view;

		public ProjectMessagesViewModel(IDisposableSource messagesProvider
		, s4fgi.IProjectMessagesViewFactory
				guiFactory)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed(messagesProvider, "messagesProvider");
			Validation.ArgumentGuard.ThrowIfNullNamed(guiFactory, "guiFactory");

			// The view is created before subscribing, so Update always has a view to write to.
			view = guiFactory.CreateView();

			this.messagesProvider = messagesProvider;
			messagesProvider.Changed += Update;
			// Fills the view once with the provider's current items before any Changed event.
			Update();
		}

		public object ViewData
		{
			get { return view.ViewHost; }
		}

		/// <summary>
		/// Only detaches the handler; the provider belongs to whoever passed it in, for example
		/// ProjectMessagesStatusBinding, which disposes its own source.
		/// </summary>
		public void Dispose()
		{
			messagesProvider.Changed -= Update;
		}

		/// <summary>
		/// Sorts by the underlying Severity value, highest first. OrderByDescending keeps equal
		/// severities in the provider's order. The list is then replaced as a whole.
		/// </summary>
		private void Update()
		{
			view.Messages = messagesProvider.Items
				.OrderByDescending(message => message.Severity)
				.Select(ToMessageItem)
				.ToList();
		}

		private static s4fgi.MessageLine ToMessageItem
		(
			ValidationIssue message)
		{
			return new s4fgi.MessageLine(ToMessageType(message.Severity), message.Message);
		}

		/// <summary>
		/// Maps each of the five handled severities to its own MessageKind member.
		/// </summary>
		private static s4fgi.MessageKind ToMessageType(Severity severity)
		{
			switch (severity)
			{
				case Severity.Error:
					{
						return s4fgi.MessageKind.fmof;
					}
				case Severity.Warning:
					{
						return s4fgi.MessageKind.fmog;
					}
				case Severity.Info:
					{
						return s4fgi.MessageKind.fmoh;
					}
				case Severity.Success:
					{
						return s4fgi.MessageKind.fmoi;
					}
				case Severity.InProgress:
					{
						return s4fgi.MessageKind.fmoj;
					}
			}

			// Any other Severity value, including a numeric value that the enum does not define,
			// throws ArgumentException, so adding a severity needs a case here.
			throw new ArgumentException("Unkonwn message type: " + severity);
		}
	}

	/// <summary>
	/// Creates a new ProjectMessagesViewModel with the shared GUI factory for each messages
	/// provider it is given.
	/// </summary>
	[System.ComponentModel.Composition.Export]
	internal class ProjectMessagesViewModelFactory : IPayloadFactory
	{
		private readonly s4fgi.IProjectMessagesViewFactory guiFactory;

		public ProjectMessagesViewModelFactory(s4fgi.IProjectMessagesViewFactory guiFactory)
		{
			this.guiFactory = guiFactory;
		}

		public IPayloadHandle CreateMessagesViewModel
		(
			IDisposableSource messagesProvider)
		{
			return new ProjectMessagesViewModel
			(
				messagesProvider: messagesProvider,
				guiFactory: guiFactory
			);
		}
	}

	/// <summary>
	/// Creates a ProjectMessageSummary for a project from the three services this factory holds.
	/// </summary>
	[System.ComponentModel.Composition.Export]
	internal class ProjectEditorFactory : IPayloadBuilder
	{
		private readonly IBuilderD soundSourceMessagesBuilder;
		private readonly ICompletableFactory messagesDialogControllerFactory;
		private readonly s4fgi.IMessageSummaryViewFactory guiFactory;

		public ProjectEditorFactory(IBuilderD soundSourceMessagesBuilder, ICompletableFactory messagesDialogControllerFactory, s4fgi.IMessageSummaryViewFactory guiFactory)
		{
			this.soundSourceMessagesBuilder = soundSourceMessagesBuilder;
			this.messagesDialogControllerFactory = messagesDialogControllerFactory;
			this.guiFactory = guiFactory;
		}

		public IPayloadReader CreateEditor(IDocumentState project)
		{
			return new ProjectMessageSummary
			(
				guiFactory,
				soundSourceMessagesBuilder,
				messagesDialogControllerFactory,
				project
			);
		}
	}

	internal partial class ActiveSourceMoveWindowController
	{
		/// <summary>
		/// The window hosting the mover's view; Close closes it.
		/// </summary>
		private s4gco.IModalHostController windowDialog;
		private readonly ISubscription mover;
		/// <summary>
		/// Passed to the host settings as the window's name.
		/// </summary>
		public const string WindowName = "ActiveSourceMoveWindow";

		/// <summary>
		/// The mover is created first because its view is placed in the window. Both the mover's
		/// Changed event and the window's Closed event lead to Close.
		/// </summary>
		public ActiveSourceMoveWindowController(ISubscriptionFactory moverFactory, s4gco.IModalHostControllerFactory hostControllerFactory)
		{
			mover = moverFactory.Create();
			// The mover raises Changed when its view asks to close, so that request disposes the
			// mover and closes the window.
			mover.Changed += Close;

			windowDialog = hostControllerFactory.CreateWindow(new s4gco.ModalHostSettings
			(
				BRASATRA.Focus.Strings.MoveActiveSoundSourcesWindowTitle,
				mover.GetView(),
				WindowName,
				false
			));
			windowDialog.Closed += Close;
		}

		/// <summary>
		/// Disposes the mover before closing the window, so the mover can finish its work, such as
		/// rebuilding moved sources, while the window still exists.
		/// </summary>
		private void Close()
		{
			mover.Dispose();
			windowDialog.Close();
		}

		/// <summary>
		/// Shows the window built in the constructor; each controller builds its window once.
		/// </summary>
		public void Show()
		{
			windowDialog.ShowDialog();
		}
	}

	[System.ComponentModel.Composition.Export]
	internal partial class ActiveSourceMoveWindowControllerFactory : IOperationFactory
	{
		private readonly s4gco.IModalHostControllerFactory hostControllerFactory;
		private readonly ISubscriptionFactory moverFactory;

		public
			ActiveSourceMoveWindowControllerFactory(ISubscriptionFactory moverFactory, s4gco.IModalHostControllerFactory hostControllerFactory)
		{
			this.moverFactory = moverFactory;
			this.hostControllerFactory = hostControllerFactory;
		}

		/// <summary>
		/// Each call creates a new controller, and with it a new mover from the mover factory.
		/// </summary>
		public ActiveSourceMoveWindowController Create()
		{
			return new ActiveSourceMoveWindowController
			(
				moverFactory: moverFactory
				, hostControllerFactory: hostControllerFactory
			);
		}
	}

	/// <summary>
	/// Builds a SubArrayEditorController for a document from the six services this factory holds.
	/// </summary>
	[System.ComponentModel.Composition.Export]
	internal class SoundSourceViewModelFactory : IQueryFactory
	{
		private readonly s4fgi.ISubArrayEditorViewFactory viewFactory;
		private readonly IHandleFactory handleFactory;
		private readonly IConfigProvider configProvider;
		private readonly Persistence2.IWorker projectServices;
		private readonly IValueCalculator valueCalculator;
		private readonly IVisibilityToggle visibilityToggle;

		public SoundSourceViewModelFactory(s4fgi.ISubArrayEditorViewFactory viewFactory,
				IHandleFactory handleFactory,
				IConfigProvider configProvider,
				Persistence2.IWorker projectServices,
				IValueCalculator valueCalculator,
				IVisibilityToggle visibilityToggle)
		{
			this.viewFactory = viewFactory;
			this.handleFactory = handleFactory;
			this.configProvider = configProvider;
			this.projectServices = projectServices;
			this.valueCalculator = valueCalculator;
			this.visibilityToggle = visibilityToggle;
		}

		public IScanner CreateViewModel(IDocumentModel document)
		{
			return new SubArrayEditorController
			(
				viewFactory, document, handleFactory, configProvider, projectServices, valueCalculator, visibilityToggle);
		}
	}

	/// <summary>
	/// Moves and rotates every member of the active sound source group in fixed steps. The steps
	/// live in moveDeltas and are kept in step with the view in both directions. The view's close
	/// request is passed on as Changed.
	/// </summary>
	internal class ActiveSourceMover : ISubscription, IDisposable
	{
		private readonly IGroupState activeSoundSources;
		/// <summary>
		/// Width is the move step and Height is the rotation angle step. Each mover from one
		/// ActiveSourceMoverFactory gets the same instance, so the steps carry over from one window
		/// to the next.
		/// </summary>
		private readonly ISizeNotifier moveDeltas;

		private readonly s4fgi.IMoveSourcesView view;
		/// <summary>
		/// Set by any move or rotation, so Dispose rebuilds only when the layout was actually
		/// changed.
		/// </summary>
		private bool moved;

		public
			ActiveSourceMover(IGroupState activeSoundSources,
				s4fgi.IMoveSourcesViewFactory moveActiveSourcesViewFactory,
				ISizeNotifier moveDeltas)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed
			(
				activeSoundSources,
				"activeSoundSources"
			);
			Validation.ArgumentGuard.ThrowIfNullNamed
			(
				moveActiveSourcesViewFactory,
				"moveActiveSourcesViewFactory"
			);
			Validation.ArgumentGuard.ThrowIfNullNamed
			(
				moveDeltas,
				"moveDeltas"
			);

			this.activeSoundSources = activeSoundSources;
			this.moveDeltas = moveDeltas;
			view = moveActiveSourcesViewFactory.CreateView();

			// Changes to moveDeltas update the view and edits in the view update moveDeltas, so
			// both always show the same step sizes.
			this.moveDeltas.MoveChanged += UpdateViewMoveDelta;
			this.moveDeltas.RotationChanged += UpdateViewRotationDelta;
			view.CloseRequested += RaiseChanged;
			view.MoveStepEdited += UpdateMoveDelta;
			view.RotationStepEdited += UpdateRotationDelta;
			view.MoveXPositiveRequested += MoveXPositive;
			view.MoveYPositiveRequested += MoveYPositive;
			view.MoveZPositiveRequested += MoveZPositive;
			view.MoveXNegativeRequested += MoveXNegative;
			view.MoveYNegativeRequested += MoveYNegative;
			view.MoveZNegativeRequested += MoveZNegative;
			view.RotatePositiveRequested += RotatePositive;
			view.RotateNegativeRequested += RotateNegative;

			// Copies the current steps into the view before it is shown.
			UpdateViewMoveDelta();
			UpdateViewRotationDelta();
		}

		private void RotateNegative()
		{
			Rotate(false);
		}

		public event Action Changed;

		public object GetView()
		{
			return view.GetView();
		}

		private void RotatePositive()
		{
			Rotate(true);
		}

		/// <summary>
		/// Rotates all active sources about an axis along negative Z through a centre point by one
		/// rotation step, clockwise or counter-clockwise depending on positive.
		/// </summary>
		private void Rotate(bool positive)
		{
			// The centre's first component is the average of the members' MinX and its second the
			// average of their MaxX; the third is 0. For two sources with MinX 0 and 4 and MaxX 2
			// and 6, the centre is (2, 4, 0).
			var center = new global::Geometry.Vector3
			(
				activeSoundSources.Members.Average(soundSource => soundSource.Layout.Position.MinX),
				activeSoundSources.Members.Average(soundSource => soundSource.Layout.Position.MaxX),
				0
			);
			moved = true;

			// With a rotation step of 15, a positive request turns by 15 and a negative one by
			// -15.
			var angle = positive ? moveDeltas.Height : -moveDeltas.Height;
			// The same placement object, built once, is applied to every member, so all sources
			// turn about the same centre.
			var rotation =
				new global::Geometry.RotationPlacement
				(
					new global::Geometry.PositionSystem(new Paths.Translation(center)),
					new Paths.Rotation
					(
						new global::Geometry.Vector3(0, 0, -1),
						angle
					)
				);

			foreach (var soundSource in activeSoundSources.Members)
			{
				rotation.ApplyTo(soundSource.Layout);
			}
		}

		private void MoveZPositive()
		{
			Move
			(
				new Paths.Translation
				(
					new global::Geometry.Vector3
					(
						0,
						0,
						moveDeltas.Width
					)
				)
			);
		}

		private void MoveYPositive()
		{
			Move
			(
				new Paths.Translation
				(
					new global::Geometry.Vector3
					(
						0,
						moveDeltas.Width,
						0
					)
				)
			);
		}

		/// <summary>
		/// With a move step of 0.5 this moves each source by (0.5, 0, 0); the other five move
		/// handlers differ only in axis and sign.
		/// </summary>
		private void MoveXPositive()
		{
			Move
			(
				new Paths.Translation
				(
					new global::Geometry.Vector3
					(
						moveDeltas.Width,
						0,
						0
					)
				)
			);
		}

		private void MoveZNegative()
		{
			Move
			(
				new Paths.Translation
				(
					new global::Geometry.Vector3
					(
						0,
						0,
						-moveDeltas.Width
					)
				)
			);
		}

		private void MoveYNegative()
		{
			Move
			(
				new Paths.Translation
				(
					new global::Geometry.Vector3
					(
						0,
						-moveDeltas.Width,
						0
					)
				)
			);
		}

		private void MoveXNegative()
		{
			Move
			(
				new Paths.Translation
				(
					new global::Geometry.Vector3
					(
						-moveDeltas.Width,
						0,
						0
					)
				)
			);
		}

		/// <summary>
		/// Applies the same offset to every member's layout, so the group keeps its shape.
		/// </summary>
		private void Move
		(
			Paths.Translation offset)
		{
			moved = true;
			
			foreach (var soundSource in activeSoundSources.Members)
			{
				soundSource.Layout.UpdatePosition(offset);
			}
		}

		private void UpdateViewMoveDelta()
		{
			view.MoveStep = moveDeltas.Width;
		}

		private void UpdateViewRotationDelta()
		{
			view.RotationStep = moveDeltas.Height;
		}

		/// <summary>
		/// Writing the step back into moveDeltas raises its change event, which copies the same
		/// value back into the view.
		/// </summary>
		private void UpdateMoveDelta()
		{
			moveDeltas.Width = view.MoveStep;
		}

		private void UpdateRotationDelta()
		{
			moveDeltas.Height = view.RotationStep;
		}

		/// <summary>
		/// Detaches from the shared moveDeltas, which outlives this mover, then rebuilds if
		/// anything moved and finally disposes the view.
		/// </summary>
		public void Dispose()
		{
			moveDeltas.MoveChanged -= UpdateViewMoveDelta;
			moveDeltas.RotationChanged -= UpdateViewRotationDelta;

			if (moved)
			{
				// Only the first member is rebuilt, once, however many sources were moved. First
				// throws InvalidOperationException if the group has no members.
				activeSoundSources.Members.First().Rebuild();
			}
			view.Dispose();
		}

		/// <summary>
		/// Passes the view's close request on to subscribers such as
		/// ActiveSourceMoveWindowController, which then disposes this mover.
		/// </summary>
		private void RaiseChanged()
		{
			EventRunner.EventRaiser.Raise(Changed);
		}
	}

	/// <summary>
	/// Every mover it creates gets the same active source group and the same moveDeltas instance.
	/// </summary>
	[System.ComponentModel.Composition.Export]
	internal class ActiveSourceMoverFactory : ISubscriptionFactory
	{
		private readonly IGroupState activeSoundSources;
		private readonly s4fgi.IMoveSourcesViewFactory moveActiveSourcesViewFactory;
		private readonly ISizeNotifier moveDeltas;

		public ActiveSourceMoverFactory(IGroupState activeSoundSources
		, s4fgi.IMoveSourcesViewFactory
				moveActiveSourcesViewFactory,
				ISizeNotifier moveDeltas)
		{
			this.activeSoundSources = activeSoundSources;
			this.moveActiveSourcesViewFactory = moveActiveSourcesViewFactory;
			this.moveDeltas = moveDeltas;
		}

		public ISubscription Create()
		{
			return new ActiveSourceMover
			(
				activeSoundSources: activeSoundSources,
				moveActiveSourcesViewFactory: moveActiveSourcesViewFactory,
				moveDeltas: moveDeltas
			);
		}
	}

	/// <summary>
	/// Reads a bundle from a path and turns the record into an IImageInfo through the item factory.
	/// </summary>
	[System.ComponentModel.Composition.Export]
	internal class SystemDefinitionBundleResolver : IItemResolver
	{
		private readonly IItemFinder bundleReader;
		private readonly IKeyLookupByRecord itemFactory;

		public SystemDefinitionBundleResolver(IItemFinder bundleReader, IKeyLookupByRecord itemFactory)
		{
			this.bundleReader = bundleReader;
			this.itemFactory = itemFactory;
		}

		public IImageInfo Resolve(string path)
		{
			return itemFactory.Create(bundleReader.ReadBundle(path));
		}
	}

	/// <summary>
	/// Creates a progress dialog presenter with a new progress view for each event pair.
	/// </summary>
	[System.ComponentModel.Composition.Export]
	internal class ItemQueryFactory : IPairedProcessor<int>
	{
		private readonly s4fgi.IProgressViewFactory progressViewFactory;

		public ItemQueryFactory(s4fgi.IProgressViewFactory progressViewFactory)
		{
			this.progressViewFactory = progressViewFactory;
		}

		public IEventPairHandler<int> Create(IEventPair<int> eventPair)
		{
			return new ProgressDialogPresenter(progressViewFactory.CreateView(), eventPair);
		}
	}

	internal partial class ProjectMessagesDialogController : ICompletable
	{
		private readonly s4gco.IModalHostControllerFactory hostControllerFactory;
		private readonly IHasBinding messagesViewFactory;
		private readonly IDocumentState project;
		private IBuilderD soundSourceMessagesBuilder;
		/// <summary>
		/// Maps a message's Id to the canvas item used as its group key.
		/// </summary>
		private ILookup itemLookup;

		public ProjectMessagesDialogController(IHasBinding messagesViewFactory,
				IDocumentState project,
				s4gco.IModalHostControllerFactory hostControllerFactory,
				IBuilderD soundSourceMessagesBuilder,
				ILookup itemLookup)
		{
			this.itemLookup = itemLookup;
			this.soundSourceMessagesBuilder = soundSourceMessagesBuilder;
			this.messagesViewFactory = messagesViewFactory;
			this.hostControllerFactory = hostControllerFactory;
			this.project = project;
		}

		/// <summary>
		/// Rebuilds the sound source messages on each call, groups them by the item each one refers
		/// to, shows them in a tool window and then selects the item the user picked, if any.
		/// </summary>
		public void ShowDialog()
		{
			// Messages with the same Id-resolved item are put in one list, in their original
			// order. ToDictionary throws ArgumentNullException if FindItem returns null for any
			// message.
			var messagesByItem = new System.Collections.Generic.Dictionary<ICanvasItem, List<ValidationIssue>>(soundSourceMessagesBuilder.CreateSoundSourceMessages().Items
				.GroupBy(keySelector: FindItem, elementSelector: message => message)
				.ToDictionary(keySelector: group => group.Key, elementSelector: group
					=> group.ToList()));
			var view = messagesViewFactory.CreateView();
			view.ShowMessagesByCategory(messagesByItem);

			var hostSettings = new s4gco.ModalHostSettings
			(
				BRASATRA.Focus.Strings.ProjectStatus,
				view,
				"ProjectMessagesDialog",
				false
			);

			var dialog = hostControllerFactory.CreateToolWindow(hostSettings);
			// Both a refresh request from the view and the dialog's own Closed event close the
			// dialog.
			view.Refreshed += dialog.Close;
			dialog.Closed += dialog.Close;
			dialog.ShowDialog();

			// Read only after ShowDialog returns; a null BoundKey means nothing was picked and the
			// project's selection is left as it is.
			if (view.BoundKey != null)
			{
				project.SetSelected(this, view.BoundKey);
			}
		}

		/// <summary>
		/// Resolves the item that a message refers to from the message's Id.
		/// </summary>
		private ICanvasItem FindItem(ValidationIssue message)
		{
			return itemLookup.Find
			(
				message.Id
			);
		}
	}

	[System.ComponentModel.Composition.Export]
	internal partial class ProjectMessagesDialogControllerFactory : ICompletableFactory
	{
		private readonly s4gco.IModalHostControllerFactory hostControllerFactory;
		private readonly IHasBinding messagesViewFactory;
		private IBuilderD soundSourceMessagesBuilder;
		private ILookup itemLookup;

		public ProjectMessagesDialogControllerFactory(IHasBinding messagesViewFactory,
				s4gco.IModalHostControllerFactory hostControllerFactory,
				IBuilderD soundSourceMessagesBuilder,
				ILookup itemLookup)
		{
			this.itemLookup = itemLookup;
			this.soundSourceMessagesBuilder = soundSourceMessagesBuilder;
			this.hostControllerFactory = hostControllerFactory;
			this.messagesViewFactory = messagesViewFactory;
		}

		/// <summary>
		/// Each project gets a new controller that shares the factory's view factory, host factory,
		/// message builder and item lookup.
		/// </summary>
		public ICompletable Create(IDocumentState project)
		{
			return new ProjectMessagesDialogController
			(
				messagesViewFactory: messagesViewFactory,
				project: project,
				hostControllerFactory: hostControllerFactory,
				soundSourceMessagesBuilder: soundSourceMessagesBuilder,
				itemLookup: itemLookup
			);
		}
	}
}
