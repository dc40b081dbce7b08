/*
 * Registers the item list, search, filter and pagination factories as singletons, each bound to
 * its interface without names or dependency overrides. Registration goes through
 * ContainerExtensions.RegisterSingleton except where one implementation serves two interfaces,
 * which uses Windsor's registration API directly.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using s4fgi;
using s4fgwi;
using App.Ui;
using BRASATRA.Sync.UI.Interfaces;
using BRASATRA.Focus.GUI.Interfaces;
namespace Licensing
{
	internal static class UiServiceInstaller
	{
		public static void RegisterUiServices(WindsorContainer container)
		{
			ContainerExtensions.RegisterSingleton<IFilteredCountFactory, ItemCountFactory>(container);
			// Qualified with App.Ui to pick that namespace's BindingFactory regardless of the
			// other imported namespaces.
			ContainerExtensions.RegisterSingleton<IFilteredListBindingFactory, App.Ui.BindingFactory>(container);
			ContainerExtensions.RegisterSingleton<IFlagFilterFactory, FlagFilterFactory>(container);
			ContainerExtensions.RegisterSingleton<IFlagFilterPresenterFactory, SearchFactory>(container);
			// ItemViewFactory is likewise taken from App.Ui explicitly.
			ContainerExtensions.RegisterSingleton<IItemListControllerFactory, App.Ui.ItemViewFactory>(container);
			ContainerExtensions.RegisterSingleton<IItemPageLocatorFactory, QueryFactory>(container);
			ContainerExtensions.RegisterSingleton<IItemPropertySearchFactory, PropertyFilterFactory>(container);
			ContainerExtensions.RegisterSingleton<IListViewFactory, ListViewFactory>(container);
			ContainerExtensions.RegisterSingleton<IItemSelectionSyncFactory, ItemListFactory>(container);
			ContainerExtensions.RegisterSingleton<IPaginationViewFactory, PaginationViewFactory>(container);
			ContainerExtensions.RegisterSingleton<ILocalServerStateFactory, ServerStateFactory>(container);
			ContainerExtensions.RegisterSingleton<ISearchTermBoxViewFactory, SearchTermBoxViewFactory>(container);
			ContainerExtensions.RegisterSingleton<IModelViewBindingFactory, SearchStateFactory>(container);
			ContainerExtensions.RegisterSingleton<ISubViewFactory, SubViewFactory>(container);
			// ItemPanelViewFactory is one instance behind both IItemPanelViewFactory and
			// IItemPanelPropertyProvider.
			container.Register(Component.For<IItemPanelViewFactory, IItemPanelPropertyProvider>().ImplementedBy<ItemPanelViewFactory>().LifestyleSingleton());
			ContainerExtensions.RegisterSingleton<IFlagFilterViewFactory, FlagFilterViewFactory>(container);
			// Likewise one SystemDefinitionSelectorViewFactory answers both system definition view
			// factory interfaces.
			container.Register(Component.For<ISelectSystemDefinitionViewFactory, IChangeSystemViewFactory>().ImplementedBy<SystemDefinitionSelectorViewFactory>().LifestyleSingleton());
			ContainerExtensions.RegisterSingleton<IPageItemsFactory, SearchResultsFactory>(container);
			ContainerExtensions.RegisterSingleton<IPageUpdaterFactory, SubscriptionFactory>(container);
			ContainerExtensions.RegisterSingleton<IPaginationFactory, PaginationFactory>(container);
			ContainerExtensions.RegisterSingleton<IPaginationViewBinderFactory, PagerFactory>(container);
			// App.Ui.ViewFactory is a different type from the ViewFactory that RepositoryInstaller
			// registers for ISegmentFinder, since that installer does not import App.Ui.
			ContainerExtensions.RegisterSingleton<IQueryForFilteredItemsFactory, App.Ui.ViewFactory>(container);
			ContainerExtensions.RegisterSingleton<ISearchSettingsFactory, SearchQueryFactory>(container);
			ContainerExtensions.RegisterSingleton<ISelectionStateSyncFactory, SynchronizerFactory>(container);
		}
	}
}
