/*
 * Supplies process-wide string names for Windsor component registrations and named dependencies.
 * Every key is a static readonly field filled once from Guid.NewGuid().ToString() when the class
 * is first touched, and each property returns its field. Installers pass the same property both to
 * Named(...) when registering a component and to Dependency.OnComponent(...) when a consumer must
 * receive exactly that component, so the two sides meet by value. The strings change on every
 * process start, so they carry no meaning outside the running container.
 */
using System;
namespace Licensing
{
	internal class ComponentKeys
	{
		/// <summary>
		/// ClockKey and the other accessors expose the fields read-only; returning the same field
		/// on every call is what lets a registration in one installer and a dependency in another
		/// agree on a name.
		/// </summary>
		public static string ClockKey
		{
			get
			{
				return clockKey;
			}
		}

		public static string ConfigurationKey
		{
			get
			{
				return configurationKey;
			}
		}

		public static string CacheKey
		{
			get
			{
				return cacheKey;
			}
		}

		public static string ValidatorKey
		{
			get
			{
				return validatorKey;
			}
		}

		public static string MapperKey
		{
			get
			{
				return mapperKey;
			}
		}

		public static string SerializerKey
		{
			get
			{
				return serializerKey;
			}
		}

		public static string ClientKey
		{
			get
			{
				return clientKey;
			}
		}

		public static string SessionKey
		{
			get
			{
				return sessionKey;
			}
		}

		public static string TransportKey
		{
			get
			{
				return transportKey;
			}
		}

		public static string QueueKey
		{
			get
			{
				return queueKey;
			}
		}

		public static string ListenerKey
		{
			get
			{
				return listenerKey;
			}
		}

		/// <summary>
		/// In these installers LoggerKey names the IValueHolder3 handed to AreaLayerFactory and
		/// CoverageAreaViewModelFactory; whichever component is registered under this name is what
		/// both receive.
		/// </summary>
		public static string LoggerKey
		{
			get
			{
				return loggerKey;
			}
		}

		/// <summary>
		/// ParentLoggerKey is the most widely shared dependency name in these installers:
		/// SelectionState, CalculatorFactory, ToolFactory, DragBehaviorFactory and
		/// ConnectorDragFactory each bind an IValueHolder3 parameter to it.
		/// </summary>
		public static string ParentLoggerKey
		{
			get
			{
				return parentLoggerKey;
			}
		}

		public static string SecondaryLoggerKey
		{
			get
			{
				return secondaryLoggerKey;
			}
		}

		public static string FirstDependencyKey
		{
			get
			{
				return firstDependencyKey;
			}
		}

		public static string SecondDependencyKey
		{
			get
			{
				return secondDependencyKey;
			}
		}

		public static string PrimaryLoggerKey
		{
			get
			{
				return primaryLoggerKey;
			}
		}

		public static string ServiceLocatorKey
		{
			get
			{
				return serviceLocatorKey;
			}
		}

		public static string GenericStoreKey
		{
			get
			{
				return genericStoreKey;
			}
		}

		public static string FactoryKey
		{
			get
			{
				return factoryKey;
			}
		}

		/// <summary>
		/// ProviderKey both names the IGridVisualizerFactory registered in ProviderInstaller and
		/// selects it for TopViewPresenter, keeping that presenter off the FactoryKey instance
		/// registered in CoreServiceInstaller.
		/// </summary>
		public static string ProviderKey
		{
			get
			{
				return providerKey;
			}
		}

		public static string NotifierKey
		{
			get
			{
				return notifierKey;
			}
		}

		public static string StoreKey
		{
			get
			{
				return storeKey;
			}
		}

		public static string ReaderKey
		{
			get
			{
				return readerKey;
			}
		}

		public static string WriterKey
		{
			get
			{
				return writerKey;
			}
		}

		public static string GenericConfigKey
		{
			get
			{
				return genericConfigKey;
			}
		}

		public static string HandlerKey
		{
			get
			{
				return handlerKey;
			}
		}

		public static string FilterKey
		{
			get
			{
				return filterKey;
			}
		}

		public static string PageCacheKey
		{
			get
			{
				return pageCacheKey;
			}
		}

		public static string ComposerKey
		{
			get
			{
				return composerKey;
			}
		}

		public static string ResolverKey
		{
			get
			{
				return resolverKey;
			}
		}

		public static string TimerKey
		{
			get
			{
				return timerKey;
			}
		}

		public static string RepositoryKey
		{
			get
			{
				return repositoryKey;
			}
		}

		/// <summary>
		/// Names the IJobQueue instance passed into ProviderInstaller.Install;
		/// SoundMapCoordinatorFactory depends on this name to receive that exact queue.
		/// </summary>
		public static string ConfigurationInstanceKey
		{
			get
			{
				return configurationInstanceKey;
			}
		}

		public static string ValidationKey
		{
			get
			{
				return validationKey;
			}
		}

		public static string ObserverKey
		{
			get
			{
				return observerKey;
			}
		}

		public static string ExtensionKey
		{
			get
			{
				return extensionKey;
			}
		}

		/// <summary>
		/// Guid.NewGuid().ToString() uses the default D format: 36 characters, 32 hexadecimal
		/// digits in groups of 8-4-4-4-12 joined by hyphens. Each field makes its own call, so the
		/// keys differ from one another, and static initializers run before any member is first
		/// used, so a property does not hand out null.
		/// </summary>
		private static readonly string cacheKey = Guid.NewGuid().ToString();

		private static readonly string validatorKey = Guid.NewGuid().ToString();

		private static readonly string mapperKey = Guid.NewGuid().ToString();

		private static readonly string serializerKey = Guid.NewGuid().ToString();

		private static readonly string clientKey = Guid.NewGuid().ToString();

		private static readonly string sessionKey = Guid.NewGuid().ToString();

		private static readonly string transportKey = Guid.NewGuid().ToString();

		private static readonly string queueKey = Guid.NewGuid().ToString();

		private static readonly string listenerKey = Guid.NewGuid().ToString();

		private static readonly string clockKey = Guid.NewGuid().ToString();

		private static readonly string configurationKey = Guid.NewGuid().ToString();

		private static readonly string primaryLoggerKey = Guid.NewGuid().ToString();

		private static readonly string serviceLocatorKey = Guid.NewGuid().ToString();

		private static readonly string parentLoggerKey = Guid.NewGuid().ToString();

		private static readonly string secondaryLoggerKey = Guid.NewGuid().ToString();

		private static readonly string firstDependencyKey = Guid.NewGuid().ToString();

		private static readonly string secondDependencyKey = Guid.NewGuid().ToString();

		private static readonly string loggerKey = Guid.NewGuid().ToString();

		private static readonly string genericStoreKey = Guid.NewGuid().ToString();

		private static readonly string factoryKey = Guid.NewGuid().ToString();

		private static readonly string providerKey = Guid.NewGuid().ToString();

		private static readonly string notifierKey = Guid.NewGuid().ToString();

		private static readonly string storeKey = Guid.NewGuid().ToString();

		private static readonly string writerKey = Guid.NewGuid().ToString();

		private static readonly string readerKey = Guid.NewGuid().ToString();

		private static readonly string genericConfigKey = Guid.NewGuid().ToString();

		private static readonly string handlerKey = Guid.NewGuid().ToString();

		private static readonly string filterKey = Guid.NewGuid().ToString();

		private static readonly string pageCacheKey = Guid.NewGuid().ToString();

		private static readonly string composerKey = Guid.NewGuid().ToString();

		private static readonly string resolverKey = Guid.NewGuid().ToString();

		private static readonly string timerKey = Guid.NewGuid().ToString();

		private static readonly string repositoryKey = Guid.NewGuid().ToString();

		private static readonly string configurationInstanceKey = Guid.NewGuid().ToString();

		private static readonly string validationKey = Guid.NewGuid().ToString();

		private static readonly string observerKey = Guid.NewGuid().ToString();

		private static readonly string extensionKey = Guid.NewGuid().ToString();
	}
}
