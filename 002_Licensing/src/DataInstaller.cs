/*
 * Registers two singletons through ContainerExtensions; SelectedSourceCommands additionally has
 * its IValueHolder3 dependency bound to the component named ComponentKeys.ServiceLocatorKey.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using s4gco;
namespace Licensing
{
	/// <summary>
	/// Registers the modal host controller factory and the selected source commands.
	/// </summary>
	internal class DataInstaller
	{
		private readonly WindsorContainer container;

		private DataInstaller(WindsorContainer container)
		{
			this.container = container;
		}

		public static void Install(WindsorContainer container)
		{
			// Each call registers both components again on the given container.
			new DataInstaller(container).Install();
		}

		private void Install()
		{
			ContainerExtensions.RegisterSingleton<IModalHostControllerFactory, ModalHostControllerFactory>(container);
			ContainerExtensions.RegisterSingletonWithOverride<IPlaybackControl2, SelectedSourceCommands>(container, Dependency.OnComponent(typeof(IValueHolder3), ComponentKeys.ServiceLocatorKey));
		}
	}
}
