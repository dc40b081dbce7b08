/*
 * Registers components with a Castle Windsor container. GridVisualRegistrar, through its static
 * entry point, adds one named IChartElement. CacheComponentRegistrar adds five IPartResolver
 * implementations. Every registration uses the singleton lifestyle, so the container creates at
 * most one instance per component.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using s4dtg;

namespace Licensing
{
    // Register exported components.
    internal class GridVisualRegistrar
    {
        private readonly WindsorContainer _container;

        /// <summary>
        /// The constructor is private, so the static Register is the only way in.
        /// </summary>
        private GridVisualRegistrar(WindsorContainer container)
        {
            _container = container;
        }

        public static void Register(WindsorContainer container)
        {
            new GridVisualRegistrar(container).Register();
        }

        private void Register()
        {
            // Windsor rejects a second component with the same name, so this may run only once per
            // container.
            _container.Register(Component.For<IChartElement>().ImplementedBy<GridContentProvider>().Named("GridVisu").LifestyleSingleton());
        }
    }

    // Register part resolvers.
    internal class CacheComponentRegistrar
    {
        private readonly WindsorContainer _container;

        public CacheComponentRegistrar(WindsorContainer container)
        {
            _container = container;
        }

        public void Register()
        {
            // Resolving a single IPartResolver yields the first one registered,
            // MetaProjectionFactory, while ResolveAll returns all five.
            Register<IPartResolver, MetaProjectionFactory>();
            Register<IPartResolver, GenericProjectionFactory<IGroupNode2>>();
            Register<IPartResolver, GenericProjectionFactory<IExecutableNode>>();
            Register<IPartResolver, GenericProjectionFactory<IPresetSource>>();
            Register<IPartResolver, GenericProjectionFactory<IPanelModel>>();
        }

        /// <summary>
        /// The constraint makes the compiler reject an implementation that does not implement the
        /// service.
        /// </summary>
        private void Register<TService, TImplementation>() where TService : class where TImplementation : TService
        {
            _container.Register(Component.For<TService>().ImplementedBy<TImplementation>().LifestyleSingleton());
        }
    }
}
