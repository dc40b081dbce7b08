/*
 * Loads a plug-in assembly and records which of its concrete types implement any of a fixed set of
 * sound-source interfaces. It then builds one proxy per requested interface around a single
 * instance of the one matching type. ScanAssembly must run before HasImplementation or
 * CreateProxies, because both read the map it fills; while that map is still null, the LINQ lookup
 * throws. An AssemblyResolve handler lets the scanned assembly's dependencies load from its
 * directory or from ExtraSearchPath.
 */
namespace RemotingProxies
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using BELREREX.ExLicencing.Definitions;
    using BRASATRA.SoundSources;
    using BRASATRA.SoundSources.DllInterfaceTypes;
    using CommonUtilities;

    public class ProxyAssemblyLoader: MarshalByRefObject
    {
        /// <summary>
        /// Maps each concrete scanned type to the supported interfaces it implements. Only types
        /// with at least one such interface are stored.
        /// </summary>
        private Dictionary<Type, IEnumerable<Type>> implementations;

        /// <summary>
        /// Interfaces that a scanned type is matched against. CreateProxy has a branch for every
        /// entry, so adding one here also needs a branch there.
        /// </summary>
        private readonly Type[] supportedInterfaces = new Type[] { typeof(IConfiguration), typeof(IEmbeddedGui), typeof(IMouseHandles), typeof(ILibrary), typeof(ISourceProperties), typeof(IOptimizerWithFilterExport), typeof(ILinearrayPinPoints), typeof(IGuiTheme), typeof(IAutoSplay), typeof(ISplayableSystem), typeof(IMessages), typeof(IReportProvider), typeof(IHeightLimitEditor), typeof(IExtendedLicencingClient), typeof(IReportProviderV2), typeof(ISignalNetworkController), typeof(IOptimizationEngine) };

        /// <summary>
        /// Slot 0 holds the last scanned assembly's directory and slot 1 the extra path; the
        /// resolver skips empty slots. The resolver joins an entry to a file name with no
        /// separator, so each entry must end in a directory separator.
        /// </summary>
        private readonly string[] searchPaths = new string[] { string.Empty, string.Empty };

        public ProxyAssemblyLoader()
        {
            // Hooked on the current AppDomain, so every failed assembly load there reaches
            // OnAssemblyResolve, not only loads for the scanned assembly.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(this.OnAssemblyResolve);
        }

        public string ExtraSearchPath { set => searchPaths[1] = value; }

        public void ScanAssembly(string assemblyPath)
        {
            // Set before the existence check, so the resolver uses this directory even when the
            // file is missing.
            searchPaths[0] = PathHelper.GetDirectory(assemblyPath);
            // A fresh map on every call discards earlier results. A missing file leaves it empty,
            // so HasImplementation reports false and CreateProxies returns null.
            implementations = new Dictionary<Type, IEnumerable<Type>>();
            if (!File.Exists(assemblyPath))
            {
                return;
            }

            // Dependencies that GetTypes needs and the runtime cannot find are requested through
            // OnAssemblyResolve.
            var types = Assembly.LoadFrom(assemblyPath).GetTypes();
            var filter = new TypeFilter(ProxyAssemblyLoader.IsSupportedInterface);
            foreach (var type in types)
            {
                // Abstract classes and interfaces, which Type also reports as abstract, are
                // skipped because Activator cannot instantiate them.
                if (type.IsAbstract)
                {
                    continue;
                }

                // FindInterfaces tests every interface the type implements or inherits with
                // IsSupportedInterface, passing supportedInterfaces as criteria.
                var interfaces = type.FindInterfaces(filter, supportedInterfaces);
                if (interfaces.Any())
                {
                    implementations.Add(type, interfaces);
                }
            }
        }

        /// <summary>
        /// Reports true whenever at least one type matches. With several matches it is still true,
        /// although CreateProxies would then return null.
        /// </summary>
        public void HasImplementation(IEnumerable<Type> requested, out bool found)
        {
            int count = FindImplementations(requested).Count();
            found = count > 0;
        }

        public IEnumerable<MarshalByRefObject> CreateProxies(IEnumerable<Type> requested)
        {
            object instance = null;
            var candidates = FindImplementations(requested).ToArray();
            // Exactly one type must implement all requested interfaces. Zero or several matches
            // give null rather than a choice.
            if (candidates.Length != 1)
            {
                return null;
            }

            // One instance, built with the public parameterless constructor, is shared by every
            // proxy. For example, requesting IConfiguration and IGuiTheme yields two proxies over
            // the same object.
            instance = Activator.CreateInstance(candidates[0]);
            // ToList creates the proxies now, in the order they were requested.
            return requested.Select(CreateFor).ToList();

            MarshalByRefObject CreateFor(Type interfaceType)
            {
                return ProxyAssemblyLoader.CreateProxy(interfaceType, instance);
            }
        }

        private static bool IsSupportedInterface(Type interfaceType, object criteria)
        {
            Type target = interfaceType;
            // True when the interface under test equals one of the criteria types.
            return ((IEnumerable<Type>)criteria).Any(IsTargetType);

            bool IsTargetType(Type candidate)
            {
                return target == candidate;
            }
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Tries each non-empty search path in order and loads the first file that exists;
            // FirstOrDefault stops there, so later files are never loaded. If no file exists it
            // returns null and the load stays failed. For example, Name "Helpers, Version=..."
            // with directory "plugins/" tries "plugins/Helpers.dll".
            return searchPaths.Where(path => path != "").Select(BuildPath).Select(path => path + ".dll").Where(File.Exists).Select(Assembly.LoadFrom).FirstOrDefault();
            string BuildPath(string directory)
            {
                var nameParts = args.Name.Split(',');
                return directory + nameParts[0];
            }
        }

        private IEnumerable<Type> FindImplementations(IEnumerable<Type> requested)
        {
            // Keeps the scanned types whose recorded interfaces include every requested one.
            return implementations.Where(ImplementsAllCandidates).Select(entry => entry.Key).ToList();

            bool ImplementsAllCandidates(KeyValuePair<Type, IEnumerable<Type>> entry)
            {
                int count = requested.Count();
                var wanted = requested;
                var current = entry;
                // Intersect removes duplicates, so a request naming one interface twice counts 2
                // against 1 and never matches. A request for {IConfiguration, IGuiTheme} against a
                // type recording {IConfiguration, IGuiTheme, IMessages} gives 2 == 2. An empty
                // request gives 0 == 0 and matches every type.
                return count == wanted.Intersect(current.Value).Count();
            }
        }

        /// <summary>
        /// Picks the proxy class by exact type equality and wraps the shared instance, cast with
        /// as, in it.
        /// </summary>
        private static MarshalByRefObject CreateProxy(Type interfaceType, object instance)
        {
            if (interfaceType == typeof(IConfiguration))
            {
                return new ConfigurationProxy(instance as IConfiguration);
            }
            else if (interfaceType == typeof(IEmbeddedGui))
            {
                return new EmbeddedGuiProxy(instance as IEmbeddedGui);
            }
            else if (interfaceType == typeof(ILibrary))
            {
                return new LibraryProxy(instance as ILibrary);
            }
            else if (interfaceType == typeof(IMouseHandles))
            {
                return new MouseHandlesProxy(instance as IMouseHandles);
            }
            else if (interfaceType == typeof(ISourceProperties))
            {
                return new SourcePropertiesProxy(instance as ISourceProperties);
            }
            else if (interfaceType == typeof(IOptimizerWithFilterExport))
            {
                return new OptimizerFilterProxy(instance as IOptimizerWithFilterExport);
            }
            else if (interfaceType == typeof(IOptimizationEngine))
            {
                return new OptimizationEngineProxy(instance as IOptimizationEngine);
            }
            else if (interfaceType == typeof(ILinearrayPinPoints))
            {
                return new LinearrayPinPointsProxy(instance as ILinearrayPinPoints);
            }
            else if (interfaceType == typeof(IMessages))
            {
                return new MessagesProxy(instance as IMessages);
            }
            else if (interfaceType == typeof(IGuiTheme))
            {
                return new GuiThemeProxy(instance as IGuiTheme);
            }
            else if (interfaceType == typeof(IAutoSplay))
            {
                return new AutoSplayProxy(instance as IAutoSplay);
            }
            else if (interfaceType == typeof(ISplayableSystem))
            {
                return new SplayableSystemProxy(instance as ISplayableSystem);
            }
            else if (interfaceType == typeof(IReportProvider))
            {
                return new ReportProviderProxy(instance as IReportProvider);
            }
            else if (interfaceType == typeof(IExtendedLicencingClient))
            {
                return new LicencingClientProxy(instance as IExtendedLicencingClient);
            }
            else if (interfaceType == typeof(IHeightLimitEditor))
            {
                return new HeightLimitEditorProxy(instance as IHeightLimitEditor);
            }
            else if (interfaceType == typeof(IReportProviderV2))
            {
                return new ReportProviderV2Proxy(instance as IReportProviderV2);
            }
            else if (interfaceType == typeof(ISignalNetworkController))
            {
                return new SignalNetworkControllerProxy(instance as ISignalNetworkController);
            }
            else
            {
                // Reached only if supportedInterfaces holds an entry with no branch above.
                // Requested types must first pass FindImplementations, which limits them to
                // recorded, supported interfaces.
                throw new Exception("Cannot create unknown type: " + interfaceType);
            }
        }
    }
}
