using Castle.Windsor;
using FileBundles;
using s4sy;
using s4syno;
using App.Ui;
namespace Licensing
{
	/// <summary>
	/// Registers command, selection and item and image factory services.
	/// </summary>
	internal class MiscInstaller
	{
		public static void RegisterMiscServices(WindsorContainer container)
		{
			ContainerExtensions.RegisterSingleton<ICommandObjectFactory, CommandObjectFactory>(container);
			ContainerExtensions.RegisterSingleton<ISelectionPair, ItemSetCreator>(container);
			DataTypeDescriptor descriptor = KnownDataTypes.Gll;
			// The default descriptor is registered as an instance, so every consumer gets that
			// same object rather than one built by the container.
			ContainerExtensions.RegisterInstance<DataTypeDescriptor>(container, descriptor);
			ContainerExtensions.RegisterSingleton<ItemFactory, StandardItemFactory>(container);
			ContainerExtensions.RegisterSingleton<ImageFactory, StandardImageFactory>(container);
		}
	}
}
