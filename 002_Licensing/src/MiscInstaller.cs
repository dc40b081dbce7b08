/*
 * Registers general factories, the data type descriptor, whitelist checks and an optimization
 * session factory. The last step reads OptimizationSessionFactory's constructor parameter names by
 * reflection and binds them to the two calculator sets by component type.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using FileBundles;
using s4sy;
using s4syno;
using App.Ui;
namespace Licensing
{
	internal class MiscInstaller
	{
		public static void RegisterMiscServices(WindsorContainer container)
		{
			ContainerExtensions.RegisterSingleton<ICommandObjectFactory, CommandObjectFactory>(container);
			ContainerExtensions.RegisterSingleton<ISelectionPair, ItemSetCreator>(container);
			// The descriptor is registered as an existing instance, so every DataTypeDescriptor
			// resolve returns this same object.
			DataTypeDescriptor descriptor = KnownDataTypes.Gll;
			ContainerExtensions.RegisterInstance<DataTypeDescriptor>(container, descriptor);
			ContainerExtensions.RegisterSingleton<ItemFactory, StandardItemFactory>(container);
			ContainerExtensions.RegisterSingleton<ImageFactory, StandardImageFactory>(container);
			// The optimization runs: FIR runs on the calculator set, the Paused mode's runs on the
			// dialog set (occurrences 0 and 1 of the IOptimizationFactory parameters); the 3D run is allowed by
			// the whitelist checks.
			container.Register(Component.For<FirmakerWhitelistCheck>(), Component.For<SoundSourceWhitelistCheck>(), Component.For<WhitelistedSignatureChecker>());
			ContainerExtensions.RegisterSingleton<IAcceptRule, WhitelistChecker>(container);
			// Both sets are registered as their own service types, which lets the dependencies
			// below name them by type.
			container.Register(Component.For<s4sisigui.CalculatorSet>(), Component.For<s4sisigui.DialogCalculatorSet>());
			// Reading the names from the constructor, rather than writing them out, keeps the
			// binding correct if parameters are renamed; swapping their order would swap which set
			// each parameter receives.
			string firParameter = ContainerExtensions.GetConstructorParameterName<s4siso.IOptimizationFactory>(typeof(OptimizationSessionFactory), 0, 0);
			string drarovoParameter = ContainerExtensions.GetConstructorParameterName<s4siso.IOptimizationFactory>(typeof(OptimizationSessionFactory), 0, 1);
			container.Register(Component.For<ILifecycleFactory>().ImplementedBy<OptimizationSessionFactory>().DependsOn(Dependency.OnComponent(firParameter, typeof(s4sisigui.CalculatorSet))).DependsOn(Dependency.OnComponent(drarovoParameter, typeof(s4sisigui.DialogCalculatorSet))).LifestyleSingleton());
		}
	}
}
