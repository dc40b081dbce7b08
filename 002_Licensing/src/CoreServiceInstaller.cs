/*
 * Registers a chain of keyed components: AreaLayerFactory feeds a singleton VisuCollection,
 * CoverageAreaViewModelFactory feeds ItemVisualMap, and a grid visualizer factory created up front
 * is handed out through a factory method. Each consumer's dependency names the key of its
 * supplier, so these links hold even when other components implement the same service.
 */
using System;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using s4dtd;
using s4dtg;
using App.Printing;
namespace Licensing
{
	/// <summary>
	/// Registers the sound source views and the shared grid visualizer factory, each wired by key
	/// rather than by type.
	/// </summary>
	internal class CoreServiceInstaller
	{
		private readonly WindsorContainer container;

		private CoreServiceInstaller(WindsorContainer container)
		{
			this.container = container;
		}

		/// <summary>
		/// Each call builds a fresh installer and registers everything again; Windsor rejects a
		/// second component under a name already in use, so calling this twice on one container
		/// throws.
		/// </summary>
		public static void Install(WindsorContainer container)
		{
			new CoreServiceInstaller(container).Install();
		}

		private void Install()
		{
			FactoryClosure closure = new FactoryClosure();
            // No lifestyle is set here, so Windsor's default, singleton, applies.
            container.Register(Component.For(typeof(IResolver2<IVoiceHandle>)).ImplementedBy(typeof(AreaLayerFactory)).DependsOn(Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.LoggerKey)).Named(ComponentKeys.GenericStoreKey));
            container.Register(Component.For(typeof(VisuCollection<IVoiceHandle>)).ImplementedBy(typeof(VisuCollection<IVoiceHandle>)).DependsOn(Dependency.OnComponent(typeof(IResolver2<IVoiceHandle>), ComponentKeys.GenericStoreKey)).LifestyleSingleton().Named(ComponentKeys.StoreKey));
			// CreateSession runs once, during installation, and the factory method below returns
			// this stored object on every resolve.
			closure.CachedService = new App.Printing.SessionFactory().CreateSession();
			container.Register(Component.For(typeof(IGridVisualizerFactory)).UsingFactoryMethod(new Func<IGridVisualizerFactory>(closure.GetCachedService)).Named(ComponentKeys.FactoryKey));
			container.Register(Component.For(typeof(IPageMapper<IVoiceHandle>)).ImplementedBy(typeof(CoverageAreaViewModelFactory)).DependsOn(Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.LoggerKey)).LifestyleSingleton().Named(ComponentKeys.RepositoryKey));
            // The RepositoryKey dependency binds ItemVisualMap to the CoverageAreaViewModelFactory
            // registered just above.
            container.Register(Component.For(typeof(IGridNode)).ImplementedBy(typeof(ItemVisualMap<IVoiceHandle>)).Named(ComponentKeys.PageCacheKey).LifestyleSingleton().DependsOn(Dependency.OnComponent(typeof(IPageMapper<IVoiceHandle>), ComponentKeys.RepositoryKey)));
            container.Register(Component.For(typeof(IBoundsFactory)).ImplementedBy(typeof(AxisRangeViewFactory)).Named(ComponentKeys.ResolverKey).LifestyleSingleton());
            // The coordinator that consumed these registrations (SourceViewCoordinator, with its
            // region builder StatusBarDragHandleFactory) is not in the tree and nothing resolves it.
        }

		/// <summary>
		/// Holds the object so the Func passed to UsingFactoryMethod can return it later.
		/// </summary>
		private sealed class FactoryClosure
		{
			public IGridVisualizerFactory CachedService;

			public FactoryClosure()
			{}

			internal IGridVisualizerFactory GetCachedService()
			{
				return CachedService;
			}
		}
    }
}
