/*
 * Registers selection, scope and presenter components, plus two keyed items: the caller's
 * IJobQueue under ConfigurationInstanceKey and an up-front IGridVisualizerFactory under
 * ProviderKey. SoundMapCoordinatorFactory and TopViewPresenter receive these through named
 * dependencies. All work happens in one private Install pass over the container and queue captured
 * by the constructor.
 */
using System;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using s4dtg;
using App.Printing;
namespace Licensing
{
	internal class ProviderInstaller
	{
		private readonly WindsorContainer container;

		private readonly IJobQueue jobQueue;

		private ProviderInstaller(WindsorContainer container, IJobQueue jobQueue)
		{
			this.container = container;
			this.jobQueue = jobQueue;
		}

		public static void Install(WindsorContainer container, IJobQueue jobQueue)
		{
			new ProviderInstaller(container, jobQueue).Install();
		}

		private void Install()
		{
			this.RegisterCoordinator();
			this.RegisterSingleton<IGridVisualizerProvider, App.Printing.SessionFactory>();
			this.RegisterSelectionState();
			// Four ISharedScopeFactory implementations are registered; Windsor treats the first,
			// SelectionVisualFactory, as the default for a single resolve, while resolving all
			// implementations returns the four.
			this.RegisterSingleton<ISharedScopeFactory, SelectionVisualFactory>();
			this.RegisterSingleton<ISharedScopeFactory, SoundSourceSelectionFactory>();
			this.RegisterSingleton<ISharedScopeFactory, ActiveSourcePlotFactory>();
			this.RegisterSingleton<ISharedScopeFactory, TopViewWireFrameFactory>();
			// ProviderKey is registered later in RegisterVisualizerFactory; the order is harmless
			// because Windsor matches the name when TopViewPresenter is resolved.
			container.Register(Component.For(typeof(IValueLink)).ImplementedBy(typeof(TopViewPresenter)).DependsOn(Dependency.OnComponent(typeof(IGridVisualizerFactory), ComponentKeys.ProviderKey)).LifestyleSingleton());
			this.RegisterVisualizerFactory();
		}

		private void RegisterSelectionState()
		{
			// The parameter name comes from SelectionState's constructor via reflection, so
			// ParentLoggerKey reaches that one IValueHolder3 parameter.
			string name = ContainerExtensions.GetConstructorParameterName<IValueHolder3>(typeof(SelectionState), 0, 1);
			container.Register(Component.For(typeof(IRangeProvider)).ImplementedBy(typeof(SelectionState)).DependsOn(Dependency.OnComponent(name, ComponentKeys.ParentLoggerKey)).LifestyleSingleton());
		}

		private void RegisterVisualizerFactory()
		{
			ProviderInstaller.FactoryHolder holder = new ProviderInstaller.FactoryHolder();
			// A separate CreateSession call from the one in CoreServiceInstaller, made once here;
			// the delegate returns this stored object each time.
			holder.CachedService = new App.Printing.SessionFactory().CreateSession();
            container.Register(Component.For(typeof(IGridVisualizerFactory)).UsingFactoryMethod((Func<IGridVisualizerFactory>)delegate
			{
				return holder.CachedService;
			}).Named(ComponentKeys.ProviderKey));
		}

		private void RegisterCoordinator()
		{
			container.Register(Component.For(typeof(IJobQueue)).Instance(jobQueue).Named(ComponentKeys.ConfigurationInstanceKey));
			// No lifestyle is given, so the Windsor default, singleton, applies.
			container.Register(Component.For(typeof(ISubscriber)).ImplementedBy(typeof(SoundMapCoordinatorFactory)).DependsOn(Dependency.OnComponent(typeof(IObservableSeries<IGroupNode2>), ComponentKeys.GenericConfigKey)).DependsOn(Dependency.OnComponent(typeof(IJobQueue), ComponentKeys.ConfigurationInstanceKey)).DependsOn(Dependency.OnComponent(typeof(ISolverFactory), ComponentKeys.ExtensionKey)));
		}

		private void RegisterSingleton<TService, TImplementation>() where TService : class where TImplementation : TService
		{
			container.Register(Component.For(typeof(TService)).ImplementedBy(typeof(TImplementation)).LifestyleSingleton());
		}

		private sealed class FactoryHolder
		{
			public IGridVisualizerFactory CachedService;

			public FactoryHolder()
			{}

			internal IGridVisualizerFactory GetCachedService()
			{
				return CachedService;
			}
		}
	}
}
