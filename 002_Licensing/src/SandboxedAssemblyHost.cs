namespace Licensing
{
  using BELREREX.ExLicencing.Definitions;

  using CommonUtilities;

  using BRASATRA.SoundSources;
  using BRASATRA.SoundSources.DllInterfaceTypes;

  using System;
  using System.IO;
  using System.Collections.Generic;
  using System.Reflection;

  using RemotingProxies;
  using global::Geometry;
  using System.Security;
  using System.Linq;
  using System.Security.Permissions;

  /// <summary>Wrapper class used for remote accessing the SourceLoader class in a separate AppDomain.</summary>
  public class SandboxedAssemblyHost : IPluginScope, IDisposable
  {
    /// <summary>The separate application domain instance created for accessing the specified assembly.</summary>
    private readonly AppDomain appDomain;

    /// <summary>The source loader instance.</summary>
    private readonly ProxyAssemblyLoader loader;

    /// <summary>Whether <c>Dispose</c> has been called.</summary>
    private bool disposed;

    /// <summary>The path to the .NET assembly in which the source types are defined.</summary>
    private readonly string assemblyPath;

    /// <summary>Created interface proxy objects that were created in the separate application domain.</summary>
    private readonly List<LeaseSponsor> proxies = new List<LeaseSponsor>();

    /// <summary>Synchronisation object.</summary>
    private readonly object syncRoot = new object();

    /// <summary>Initializes a new instance of the <see cref="SandboxedAssemblyHost"/> class.</summary>
    /// +<param name="assemblyPath">Path to the assembly.</param>
    public SandboxedAssemblyHost(string assemblyPath)
    {
      this.assemblyPath = assemblyPath;
      // The loaded file is always the same directory and base name with a .dll extension, whatever
      // extension the given path has.
      string dllPath = PathHelper.GetDirectory(assemblyPath) + PathHelper.GetFileNameWithoutExtension(assemblyPath) + ".dll";
      string domainName = PathHelper.GetFileNameWithoutExtension(assemblyPath);
      // The plugin's own folder becomes the domain's base, so its dependencies resolve from there.
      AppDomainSetup setup = new AppDomainSetup { ApplicationBase = PathHelper.GetDirectory(assemblyPath), ApplicationName = domainName };
      // The new domain gets unrestricted permissions, so this separates loading and unloading, not
      // rights.
      PermissionSet permissions = new PermissionSet(PermissionState.Unrestricted);
      appDomain = AppDomain.CreateDomain(domainName, AppDomain.CurrentDomain.Evidence, setup, permissions);
      // The loader type is created inside the new domain and reached through a remoting proxy.
      loader = (ProxyAssemblyLoader)this.appDomain.CreateInstanceFromAndUnwrap(typeof(ProxyAssemblyLoader).Assembly.Location, typeof(ProxyAssemblyLoader).FullName);
      // The loader is tracked like any other proxy, so Dispose releases it too.
      this.RegisterProxy(new LeaseSponsor(this.loader, this));
      // Points the loader at the host's directory for resolving host assemblies.
      this.loader.ExtraSearchPath = PathHelper.GetDirectory(Assembly.GetExecutingAssembly().Location);
      this.loader.ScanAssembly(dllPath);
    }

    /// <summary>Path to the .NET source assembly. All instances are in a different AppDomain.</summary>
    public string AssemblyPath
    {
      get
      {
        return assemblyPath;
      }
    }

    /// <summary>Dispose listeners, proxies and created sources.</summary>
    public void Dispose()
    {
      // Repeated calls do nothing; the domain is unloaded at most once.
      if (disposed)
      {
        return;
      }
      this.disposed = true;

      // Dispose all proxy instances - remote instances will be disposed too in the process
      foreach (var i in proxies)
      {
        i.ReleaseOwner();
      }
      proxies.Clear();

      // Unload can fail while domain threads are busy; it retries up to 100 times, 10 ms apart,
      // about one second in all, and then gives up without an error.
      for (int j = 0; j < 100; j++)
      {
        try
        {
          AppDomain.Unload(appDomain);
          break;
        }
        catch
        {
          System.Threading.Thread.Sleep(10);
        }
      }
    }

    /// <summary>Check whether the source assembly supports all interfaces specified.</summary>
    /// +<param name="types">The interfaces to support.</param>
    /// +<returns>Whether the source assembly supports all specified interfaces.</returns>
    public bool TryLoadTypes(IEnumerable<Type> types)
    {
      // The answer comes back through an out parameter from the remote loader.
      bool implemented;
      this.loader.HasImplementation(types, out implemented);
      return implemented;
    }

    /// <summary>Create a new instance of the referenced assembly and provide specified interfaces (access to types within the
    /// referenced assembly in a different AppDomain).</summary>
    /// +<param name="types">The interfaces to provide.</param>
    /// +<param name="state">Object associated with the created proxies.</param>
    /// +<returns>The list of interfaces provided.</returns>
    public IEnumerable<Object> GetInstances(IEnumerable<Type> types, object state)
    {
      var remoteInstances = this.loader.CreateProxies(types);
      if (remoteInstances == null)
      {
        throw new InvalidOperationException("No type in the assembly implements the requested interfaces.");
      }
      // ToList runs the wrapping now, so every proxy is registered before the caller enumerates.
      return remoteInstances.ToList().ConvertAll(instance => this.WrapInstance(instance, state));
    }

    /// <summary>Register proxy and clean up upon destruction of the proxy.</summary>
    /// +<param name="proxy">Proxy instance.</param>
    private void RegisterProxy(LeaseSponsor proxy)
    {
      lock (this.syncRoot)
      {
        this.proxies.Add(proxy);
      }
      // Subscribed outside the lock; the list alone is guarded.
      proxy.Expired += this.OnProxyReleased;
    }

    /// <summary>Remove proxy instance from managed objects list.</summary>
    /// +<param name="proxy">Proxy instance, e.g. <c>ConfigurationProxy</c>.</param>
    private void OnProxyReleased(LeaseSponsor proxy)
    {
      proxy.Expired -= this.OnProxyReleased;
      lock (this.syncRoot)
      {
        this.proxies.Remove(proxy);
      }
    }

    /// <summary>Wrap MarshalByRefObjects in specific proxy classes and register these objects. Does the mapping from type to proxy object.</summary>
    private object WrapInstance(MarshalByRefObject instance, object state)
    {
      // The raw remote instance is tracked as well as its wrapper, so both are released on
      // Dispose.
      this.RegisterProxy(new LeaseSponsor(instance, state));
      MarshalByRefObject a;

      // Order matters: the first interface matched picks the proxy, so an instance with several
      // interfaces gets only the earliest wrapper.
      if (instance is IConfiguration) { a = new ConfigurationProxy((IConfiguration)instance); }
      else if (instance is IEmbeddedGui) { a = new EmbeddedGuiProxy((IEmbeddedGui)instance); }
      else if (instance is IMouseHandles) { a = new MouseHandlesProxy((IMouseHandles)instance); }
      else if (instance is ISourceProperties) { a = new SourcePropertiesProxy((ISourceProperties)instance); }
      else if (instance is IOptimizerWithFilterExport) { a = ProxyFactory.Instance.CreateOptimizer((IOptimizerWithFilterExport)instance); }
      else if (instance is IOptimizationEngine) { a = new OptimizationEngineProxy((IOptimizationEngine)instance); }
      else if (instance is ILinearrayPinPoints) { a = new LinearrayPinPointsProxy((ILinearrayPinPoints)instance); }
      else if (instance is IMessages) { a = new MessagesProxy((IMessages)instance); }
      else if (instance is IGuiTheme) { a = new GuiThemeProxy((IGuiTheme)instance); }
      else if (instance is IAutoSplay) { a = new AutoSplayProxy((IAutoSplay)instance); }
      else if (instance is ISplayableSystem) { a = new SplayableSystemProxy((ISplayableSystem)instance); }
      else if (instance is IReportProvider) { a = new ReportProviderProxy((IReportProvider)instance); }
      else if (instance is IHeightLimitEditor) { a = new HeightLimitEditorProxy((IHeightLimitEditor)instance); }
      else if (instance is IExtendedLicencingClient) { a = new LicencingClientProxy((IExtendedLicencingClient)instance); }
      else if (instance is ILibrary) { a = new LibraryProxy((ILibrary)instance); }
      else if (instance is IReportProviderV2) { a = new ReportProviderV2Proxy((IReportProviderV2)instance); }
      else if (instance is ISignalNetworkController) { a = new SignalNetworkControllerProxy((ISignalNetworkController)instance); }
      else
      {
        // Anything not in the list is rejected rather than handed out unwrapped.
        throw new Exception("Cannot wrap unknown type: " + instance);
      }

      this.RegisterProxy(new LeaseSponsor(a, state));
      return a;
    }
  }
}
