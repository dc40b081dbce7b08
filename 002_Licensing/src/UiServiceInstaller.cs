using Castle.Windsor;
using s4fgi;
using s4fgwi;
using App.Ui;
using BRASATRA.Sync.UI.Interfaces;
namespace Licensing
{
	/// <summary>
	/// Registers the UI panels and views as singletons, one instance per container.
	/// </summary>
	internal static class UiServiceInstaller
	{
		/// <summary>
		/// Registration order does not matter to Windsor; dependencies are resolved when a
		/// component is first requested.
		/// </summary>
		public static void RegisterUiServices(WindsorContainer container)
		{
			ContainerExtensions.RegisterSingleton<ISyncPanel1, SyncPanel1>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel2, SyncPanel2>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel3, SyncPanel3>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel4, SyncPanel4>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel5, SyncPanel5>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel6, SyncPanel6>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel7, SyncPanel7>(container);
			ContainerExtensions.RegisterSingleton<ISystemView1, SystemView1>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel8, SyncPanel8>(container);
			ContainerExtensions.RegisterSingleton<ISystemView2, SystemView2>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel9, SyncPanel9>(container);
			ContainerExtensions.RegisterSingleton<ISystemView3, SystemView3>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel10, SyncPanel10>(container);
			ContainerExtensions.RegisterSingleton<ISystemView4, SystemView4>(container);
			ContainerExtensions.RegisterSingleton<IFigureView, FigureView>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel11, SyncPanel11>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel12, SyncPanel12>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel13, SyncPanel13>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel14, SyncPanel14>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel15, SyncPanel15>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel16, SyncPanel16>(container);
			ContainerExtensions.RegisterSingleton<ISyncPanel17, SyncPanel17>(container);
		}
	}
}
