using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BELREREX.ExLicencing.Definitions;
using Licensing;
using Xunit;

namespace Tests
{
    public class LicensingTests
    {
        [Fact]
        public void StartWithoutLicenceGrantsNoFeature()
        {
            using (var checker = new LicenceChecker())
            {
                Assert.False(checker.HasFeature("L1", FeatureFlags.Bit0));
            }
        }

        [Fact]
        public void VendorLicensingDllIsLoadedInItsOwnDomainBehindItsProxy()
        {
            string library = typeof(BELREREX.ExLicencing.RefusingLicencingClient).Assembly.Location;
            using (var host = new SandboxedAssemblyHost(library))
            {
                Assert.True(host.TryLoadTypes(new[] { typeof(IExtendedLicencingClient) }));
                Assert.IsType<RemotingProxies.LicencingClientProxy>(host.GetInstances(new[] { typeof(IExtendedLicencingClient) }, this).Single());
            }
        }

        /// <summary>Host modules by kind of system: none for any kind, so every kind takes the default ones.</summary>
        private sealed class Modules : IAudienceMap
        {
            public IDictionary<LoopMode, IEnumerable<string>> ChannelScopes { get; } = new Dictionary<LoopMode, IEnumerable<string>>();
            public IEnumerable<string> DefaultScopes { get; } = new[] { "Report" };
        }

        [Fact]
        public void PluginIsFoundAndLoadedButWithoutSignatureStaysDisabled()
        {
            const string source = "public class ProbePlugin : BRASATRA.Plugin.IPluginInstance { public void InjectModel<T>(T model) where T : class {} public T GetModel<T>() where T : class { return null; }"
                + " public T GetOperation<T>() where T : class { return null; } public T CreateGui<T>() where T : class { return null; } public T CreateController<T>() where T : class { return null; } public void Dispose() {} }";
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dll");
            var options = new CompilerParameters(new[] { typeof(PluginRegistration).Assembly.Location }, output);
            CompilerResults compiled = CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromSource(options, source);
            Assert.DoesNotContain(compiled.Errors.Cast<CompilerError>(), error => !error.IsWarning);
            byte[] plugin = File.ReadAllBytes(output);
            File.Delete(output);
            string config = "<metadata><plugins><plugin file=\"probe.dll\" version=\"1.2\"><name value=\"Probe\" /><exceptionsFromNecessityForGll /></plugin></plugins></metadata>";
            eaba.License system = GllDataTests.ReadDefinition("Plugin=config.xml;" + Convert.ToBase64String(Encoding.UTF8.GetBytes(config)) + "\nPlugin=probe.dll;" + Convert.ToBase64String(plugin) + "\n");

            using (var loader = new PluginCacheLoader(new Geometry.TempDirectoryProvider(), new System.IO.Abstractions.FileSystem()))
            {
                var reader = new SignedPluginMetadataReader(new Modules(), new Signing.Sha512Hasher(), new Signing.PayloadComposer(), new BRASATRA.Cryptography.DigitalSigningNg(), loader);
                PluginRegistration registration = reader.ReadSignedPluginMetadata(system).Single();
                Assert.Equal("ProbePlugin", registration.PluginInstance.GetType().Name);
                Assert.Equal("Probe 1.2 (probe.dll)", registration.AssemblyPath);
                Assert.False(registration.Enabled);
                // A kind of system with no modules of its own takes the default ones.
                Assert.Equal(new Modules().DefaultScopes, registration.SourceNames);
            }
            // Metadata against the schema (a plug-in without its name) is refused as a whole.
            var broken = new eaba.PluginFile("config.xml", Encoding.UTF8.GetBytes(config.Replace("<name value=\"Probe\" />", "")));
            Assert.Contains("XML schema", Assert.ThrowsAny<Exception>(() => MetadataValidator.ParseMetadata(new[] { broken })).Message);
        }

        [Fact]
        public void AboutBoxListsTheBundledLibrariesWithTheirLicenceLinks()
        {
            // The About box opens from the main window: the start has set the themes and the window has taken the product's settings.
            s4dti.ThemeManager.SetThemeLoader(new ThemeLoader());
            typeof(MainForm).GetField("_product", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, ActiveRendererProvider.GetRenderer());
            using (var form = new AboutForm())
            {
                TableLayoutPanel table = Descendants(form).OfType<TableLayoutPanel>().Single(panel => panel.Controls.OfType<LinkLabel>().Any());
                Control[] cells = table.Controls.Cast<Control>().ToArray();
                // Each library's name and version stands before the link to its licence.
                int[] links = Enumerable.Range(0, cells.Length).Where(i => cells[i] is LinkLabel).ToArray();
                Assert.All(links, i => Assert.IsNotType<LinkLabel>(cells[i - 1]));
                Assert.All(links, i => Assert.StartsWith("http", (string)cells[i].Tag));
                Assert.Equal("The MIT License", cells[Array.FindIndex(cells, cell => cell.Text == "Mono.Cecil 0.9.5.0") + 1].Text);
                // A link whose target cannot be opened raises nothing from the dialog.
                var link = (LinkLabel)cells[links[0]];
                link.Tag = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            }
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }
    }
}
