using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Lifetime;
using BELREREX.ExLicencing;
using BELREREX.ExLicencing.Definitions;
using BRASATRA.SoundSources;
using BRASATRA.SoundSources.DllInterfaceTypes;
using CommonUtilities;
using Microsoft.CSharp;
using RemotingProxies;
using Xunit;

namespace Tests
{
    public class RemotingProxiesTests
    {
        // A sound-source plugin as a maker ships it: one class behind the library, configuration and messages.
        private const string PluginSource = @"
using System; using System.Collections.Generic;
using BRASATRA.SoundSources; using BRASATRA.SoundSources.DllInterfaceTypes;
public class Source : ILibrary, IConfiguration, IMessages {
  byte[] configuration;
  List<Message> messages = new List<Message>();
  public List<string> GetFiles() { return new List<string>(); }
  public string GetInstallationMessage() { return string.Empty; }
  public byte[] GetInstallationData() { return null; }
  public bool SetInstallationData(byte[] d, out string e) { e = null; return true; }
  public void SetLanguage(string l) { }
  public void SetFormatProvider(IFormatProvider f) { }
  public string GetSystemName() { return AppDomain.CurrentDomain.FriendlyName; }
  public string GetSystemManufacturer() { return GetType().Assembly.GetName().Name + "" "" + GetType().Assembly.GetName().Version; }
  public string GetDataResolution() { return ""10""; }
  public Version GetRecommendedClientVersion(string c) { return null; }
  public event GllConfigurationChangedEvent GllConfigurationChanged;
  public void SetAirProperties(double t, double p, double h, double c) { }
  public void SetUnitOfLength(double f, string u) { }
  public byte[] GetConfiguration() { return configuration; }
  public void SetConfiguration(byte[] c) {
    configuration = c;
    messages.Add(new Message { Type = MessageType.Warning, Category = ""Configuration"", Text = c.Length.ToString() });
    if (MessageListChanged != null) MessageListChanged();
  }
  public bool GetGllConfiguration(out byte[] d, out int e) { d = null; e = 0; return false; }
  public bool GetGllConfigurationChanged(bool r) { return false; }
  public string GetGllFileName() { return null; }
  public List<TableRow> CreateReportTable() { return null; }
  public IList<Message> CompleteMessageList { get { return messages; } }
  public IList<Message> ExternalMessages { set { messages.AddRange(value); } }
  public event MessageListChangedEvent MessageListChanged;
}";

        // The host's steps: a domain based in the plugin's folder, the loader created in it, the host's folder to resolve from.
        private static ProxyAssemblyLoader CreateLoader(string assemblyPath, out AppDomain domain)
        {
            var setup = new AppDomainSetup { ApplicationBase = PathHelper.GetDirectory(assemblyPath), ApplicationName = PathHelper.GetFileNameWithoutExtension(assemblyPath) };
            domain = AppDomain.CreateDomain(setup.ApplicationName, AppDomain.CurrentDomain.Evidence, setup);
            var loader = (ProxyAssemblyLoader)domain.CreateInstanceFromAndUnwrap(typeof(ProxyAssemblyLoader).Assembly.Location, typeof(ProxyAssemblyLoader).FullName);
            loader.ExtraSearchPath = PathHelper.GetDirectory(typeof(ProxyAssemblyLoader).Assembly.Location);
            loader.ScanAssembly(assemblyPath);
            return loader;
        }

        [Fact]
        public void PluginAnswersThroughItsProxiesFromItsOwnDomain()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var parameters = new CompilerParameters(new[] { "System.dll", typeof(ILibrary).Assembly.Location }, Path.Combine(folder, "TestSource.dll"));
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, PluginSource);
            Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Errors.Cast<CompilerError>()));

            var loader = CreateLoader(parameters.OutputAssembly, out var domain);
            try
            {
                var requested = new[] { typeof(ILibrary), typeof(IConfiguration), typeof(IMessages) };
                loader.HasImplementation(requested, out var found);
                Assert.True(found);
                loader.HasImplementation(new[] { typeof(IGuiTheme) }, out found);
                Assert.False(found);
                Assert.Null(loader.CreateProxies(new[] { typeof(IGuiTheme) }));

                var remote = loader.CreateProxies(requested).ToList();
                var library = new LibraryProxy((ILibrary)remote[0]);
                var configuration = new ConfigurationProxy((IConfiguration)remote[1]);
                var messages = new MessagesProxy((IMessages)remote[2]);
                // The configuration proxy crossed the domain with the 30-second lease its constructor set up.
                Assert.Equal(TimeSpan.FromSeconds(30), ((ILease)remote[1].GetLifetimeService()).InitialLeaseTime);

                Assert.Equal(domain.FriendlyName, library.GetSystemName());
                Assert.NotEqual(AppDomain.CurrentDomain.FriendlyName, library.GetSystemName());
                Assert.Equal("TestSource 0.0.0.0", library.GetSystemManufacturer());

                int changes = 0;
                messages.MessageListChanged += () => changes++;
                var bytes = Guid.NewGuid().ToByteArray();
                configuration.SetConfiguration(bytes);
                Assert.Equal(bytes, configuration.GetConfiguration());
                // One instance stands behind every proxy: the configuration set shows in the messages.
                Assert.Equal(1, changes);
                var message = messages.CompleteMessageList.Single();
                Assert.Equal(MessageType.Warning, message.Type);
                Assert.Equal(bytes.Length.ToString(), message.Text);

                // A scan of a missing file forgets the earlier scan.
                loader.ScanAssembly(Path.Combine(folder, "Missing.dll"));
                loader.HasImplementation(requested, out found);
                Assert.False(found);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        // The licensing client stand-in loaded as a vendor's licensing DLL: its refusal reaches the caller as a
        // non-zero result, which the program's licence check takes for "no licence key".
        [Fact]
        public void LicencingClientRefusalReachesTheCaller()
        {
            var loader = CreateLoader(typeof(RefusingLicencingClient).Assembly.Location, out var domain);
            try
            {
                var client = new LicencingClientProxy((IExtendedLicencingClient)loader.CreateProxies(new[] { typeof(IExtendedLicencingClient) }).Single());
                Assert.NotEqual(0, client.InitLibrary());
                Assert.NotEqual(0, client.GetLicenceInfo(out _, out _));
                Assert.NotEqual(0, client.GetLicenceKey(out var key));
                Assert.Null(key);
                Assert.Contains("No licence", client.GetLastError());
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
