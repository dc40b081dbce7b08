/*
 * Registers viewport and projection singletons, several under two service interfaces at once so
 * that one instance answers both.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
namespace Licensing
{
	internal class ServiceInstaller
	{
		private readonly WindsorContainer container;

		private ServiceInstaller(WindsorContainer container)
		{
			this.container = container;
		}

		public static void Install(WindsorContainer container)
		{
			new ServiceInstaller(container).Install();
		}

		private void Install()
		{
			// IScope2, IRefreshable2 and IBoundsSource each get two implementations; for a single
			// resolve Windsor picks the first registered, so ViewportSync serves IScope2 and
			// IRefreshable2, and ViewBoundsMirror serves IBoundsSource.
			container.Register(Component.For(typeof(IScope2), typeof(IRefreshable2)).ImplementedBy(typeof(ViewportSync)).LifestyleSingleton());
			container.Register(Component.For(typeof(IBoundsSource), typeof(IRefreshable2)).ImplementedBy(typeof(ViewBoundsMirror)).LifestyleSingleton());
			// ProjectionSwitcher is registered as its own service, so it is resolved by its
			// concrete type.
			this.RegisterSelf<ProjectionSwitcher>();
			this.RegisterSingleton<IPositionable, ProjectionRedrawNotifier>();
			container.Register(Component.For(typeof(IRectSetter), typeof(IBoundsSource)).ImplementedBy(typeof(EditableViewport)).LifestyleSingleton());
			container.Register(Component.For(typeof(IScope2), typeof(IPartScope)).ImplementedBy(typeof(ProjectionHost)).LifestyleSingleton());
		}

		private void RegisterSelf<TComponent>() where TComponent : class
		{
			container.Register(Component.For(typeof(TComponent)).LifestyleSingleton());
		}

		private void RegisterSingleton<TService, TImplementation>() where TService : class where TImplementation : TService
		{
			container.Register(Component.For(typeof(TService)).ImplementedBy(typeof(TImplementation)).LifestyleSingleton());
		}
	}
}
