/*
 * Registers editing, path, layout and drag components, several of which take IValueHolder3
 * parameters bound to named loggers or dependencies. Parameter names are read from the
 * implementation's first constructor by reflection and paired, in declaration order, with a list
 * of keys, so the wiring follows the constructor signature. A private key ties EditModeController
 * to ZoomEditMode, and PrimaryRepositoryKey exposes EditModeController's component name to other
 * code.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using s4dtd;
using System;
using System.Linq;
namespace Licensing
{
	internal class RepositoryInstaller
	{
		private readonly WindsorContainer container;

		/// <summary>
		/// Used inside this class alone: ZoomEditMode is registered under it and EditModeController
		/// depends on it, which picks ZoomEditMode over the IGridNode registered under PageCacheKey
		/// in CoreServiceInstaller.
		/// </summary>
		private static readonly string zoomEditModeKey = Guid.NewGuid().ToString();

		private static readonly string primaryRepositoryKey = Guid.NewGuid().ToString();

		public static string PrimaryRepositoryKey
		{
			get
			{
				return primaryRepositoryKey;
			}
		}

		public static void Install(WindsorContainer container)
		{
			new RepositoryInstaller(container).Install();
		}

		private RepositoryInstaller(WindsorContainer container)
		{
			this.container = container;
		}

		private void Install()
		{
			// One EditModeController instance serves both IRouteProvider and IObjectSource; its
			// IGridNode dependency names a component registered further down, which Windsor
			// accepts because names are matched at resolve time.
			container.Register(Component.For(typeof(IRouteProvider), typeof(IObjectSource)).ImplementedBy(typeof(EditModeController)).DependsOn(Dependency.OnComponent(typeof(IGridNode), zoomEditModeKey)).Named(primaryRepositoryKey).LifestyleSingleton());
			// Transient: each resolve creates a new ModeHostAdapter.
			this.RegisterTransient<IResourceProvider, ModeHostAdapter>();
			container.Register(Component.For(typeof(IPathFactory)).ImplementedBy(typeof(CalculatorFactory)).DependsOn((Dependency)Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.ParentLoggerKey)).LifestyleSingleton());
			this.RegisterSingleton<IRouteFactory, SnapSessionFactory>();
			this.RegisterSingleton<IRouteProvider2, SoundSourceLayerFactory>();
			this.RegisterSingleton<IRelationManager, LabelEditor>();
			this.RegisterSingleton<IHitTester, RayHitFinder>();
			this.RegisterSingleton<IGridNode, ZoomEditMode>(zoomEditModeKey);
			this.RegisterSingleton<IEventSource2, EditModeFactory>();
			this.RegisterSingleton<IModelSource, DefaultProjectViewFactory>();
			this.RegisterSingleton<IPositionUpdater, LabelAdder>();
			this.RegisterSingleton<ISegmentFinder, ViewFactory>();
			// Matching IValueHolder3 parameters keep declaration order, and ElementAt throws
			// ArgumentOutOfRangeException if fewer than three exist. For a constructor
			// (IValueHolder3 a, Foo b, IValueHolder3 c, IValueHolder3 d), a gets ParentLoggerKey,
			// c FirstDependencyKey and d SecondDependencyKey.
			var parameters = typeof(ToolFactory).GetConstructors().First().GetParameters().Where(parameter => parameter.ParameterType == typeof(IValueHolder3));
			string firstName = parameters.ElementAt(0).Name;
			string secondName = parameters.ElementAt(1).Name;
			string thirdName = parameters.ElementAt(2).Name;
			container.Register(Component.For(typeof(IStyleProvider)).ImplementedBy(typeof(ToolFactory)).DependsOn(Dependency.OnComponent(firstName, ComponentKeys.ParentLoggerKey)).DependsOn(Dependency.OnComponent(secondName, ComponentKeys.FirstDependencyKey)).DependsOn(Dependency.OnComponent(thirdName, ComponentKeys.SecondDependencyKey)).LifestyleSingleton());
			this.RegisterSingleton<IPathLookup, SourceNodeFactory>();
			this.RegisterSingleton<IPathSource, NodeBuilder>();
			this.RegisterSingleton<IPathEvents, ComponentFactory>();
			this.RegisterSingleton<IRowMapper, VenueItemTrackerFactory>();
			this.RegisterSingleton<IPointResolver, SegmentBuilder>();
			this.RegisterSingleton<IValueTransform, WrappingConstraint>();
			this.RegisterSingleton<IRenderTargetFactory, ProjectorFactory>();
			// DragBehaviorFactory's first IValueHolder3 parameter gets ParentLoggerKey and its
			// second SecondaryLoggerKey.
			this.RegisterSingleton<ILayerFactory, DragBehaviorFactory, IValueHolder3>(new string[] {
				ComponentKeys.ParentLoggerKey,
				ComponentKeys.SecondaryLoggerKey
			});
			this.RegisterSingleton<ILayerBuilder, ConnectorDragFactory, IValueHolder3>(new string[] {
				ComponentKeys.ParentLoggerKey,
				ComponentKeys.SecondaryLoggerKey
			});
		}

		/// <summary>
		/// Pairs the i-th TDependency parameter of TImplementation's first constructor with the
		/// i-th key. Two keys against three matching parameters throw before anything is
		/// registered; no keys and no matching parameters give a plain singleton.
		/// </summary>
		private void RegisterSingleton<TService, TImplementation, TDependency>(params string[] dependencyKeys) where TService : class where TImplementation : TService
		{
			string[] parameterNames = (from parameter in typeof(TImplementation).GetConstructors().First().GetParameters()
			where parameter.ParameterType == typeof(TDependency)
			select parameter.Name).ToArray();

			if (parameterNames.Length != dependencyKeys.Length)
			{
				throw new Exception("Dependency count does not match count of given dependent component names");
			}
			ComponentRegistration<TService> registration = Component.For<TService>().ImplementedBy<TImplementation>();

			for (int i = 0; i < dependencyKeys.Length; i++)
			{
				registration = registration.DependsOn(Dependency.OnComponent(parameterNames[i], dependencyKeys[i]));
			}

			container.Register(registration.LifestyleSingleton());
		}

		private void RegisterSingleton<TService, TImplementation>() where TService : class where TImplementation : TService
		{
			container.Register(Component.For(typeof(TService)).ImplementedBy(typeof(TImplementation)).LifestyleSingleton());
		}

		private void RegisterTransient<TService, TImplementation>() where TService : class where TImplementation : TService
		{
			container.Register(Component.For(typeof(TService)).ImplementedBy(typeof(TImplementation)).LifestyleTransient());
		}

		private void RegisterSingleton<TService, TImplementation>(string name) where TService : class where TImplementation : TService
		{
			container.Register(Component.For(typeof(TService)).ImplementedBy(typeof(TImplementation)).Named(name).LifestyleSingleton());
		}
	}
}
