using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using FileBundles;
using s4sy;
using s4syno;
using Xunit;

namespace Tests
{
    /// <summary>
    /// System definitions stored in and removed from the library through the local server, as the
    /// import and the definition management send them.
    /// </summary>
    public class LibraryImportTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));

        private readonly ILocalServer server;

        public LibraryImportTests()
        {
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "service.exe"), string.Empty);
            server = new LocalServerFactory().Create(new LocalServerConfig(root, "service.exe", Path.Combine(root, "data")));
            SystemDefinitionWrapper.RegisterType();
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(root, true);
        }

        [Fact]
        public void StoredDefinitionReadsBackAsItsBundleAndIsRemoved()
        {
            var queries = new LocalQueryServer(new Product { LocalServerKey = server.ServiceKey });
            var commands = new CommandObjectFactory();
            var data = new byte[] { 7, 1, 9 };
            var banner = new Bitmap(6, 3);
            var image = new StandardImageFactory().CreateImage(banner, ImageFormat.Png, "alpha_Banner468", new[] { "logo", "banner" });
            var item = new StandardItemFactory().CreateItem("ALPHA1", new SystemDefinitionWrapper(data, new Dictionary<string, byte[]> { { "alpha.dll", new byte[] { 4 } } }),
                "Acme", "1.0", KnownDataTypes.Gll, "Alpha", string.Empty, new string[0], new Dictionary<string, string> { { "filename", "alpha.gll" } },
                new List<ItemTag>(), new[] { image });
            item.Flags["hasExternals"] = "true";

            server.Execute(commands.CreateUpdate(), item);
            var stored = queries.CreateForName("Alpha").Run();
            var bundle = new BundleConverter().ToFileBundle(stored);

            Assert.Equal(BundleType.Gll, bundle.Kind);
            Assert.Equal("alpha.gll", bundle.PrimaryFile.FileName);
            Assert.Equal(data, bundle.PrimaryFile.Data);
            Assert.Equal(new[] { "alpha.dll" }, bundle.AdditionalFiles.Select(file => file.FileName));
            Assert.Equal("true", stored.Flags["hasExternals"]);
            Assert.Equal(banner.Size, stored.Images.Single().Picture.Size);
            Assert.Equal(new[] { "logo", "banner" }, stored.Images.Single().Tags);
            Assert.Single(server.Execute(queries.In("FocusCompatibilityV3_1_13", new[] { string.Empty })));

            server.Execute(commands.CreateRemoveCommand(), stored);
            Assert.Null(server.Execute(queries.CreateForId("ALPHA1")));
            Assert.Equal(0, server.Execute(queries.CreateForTotalCount()));
        }

        [Fact]
        public void CompatibilityRunAtStartMarksAStoredDefinitionAndEnds()
        {
            var queries = new LocalQueryServer(new Product { LocalServerKey = server.ServiceKey });
            var commands = new CommandObjectFactory();
            server.Execute(commands.CreateUpdate(), new StandardItemFactory().CreateItem("BETA1", new SystemDefinitionWrapper(new byte[] { 1 }, new Dictionary<string, byte[]>()), "Acme", "1.0",
                KnownDataTypes.Gll, "Beta", string.Empty, new string[0], new Dictionary<string, string> { { "filename", "beta.gll" } }, new List<ItemTag>(), new ItemImage[0]));
            var runner = new Licensing.CompatibilityRunner(server, queries, commands, new Licensing.OrderedFlagUpdates(new Licensing.IAttributeSource[0]));
            Assert.True(System.Threading.Tasks.Task.Run(() => runner.RunAll()).Wait(10000));
            Assert.Equal("true", queries.CreateForName("Beta").Run().Flags["FocusCompatibilityV3_1_13"]);
        }

        private class Product : IProductInfo
        {
            public string LocalServerKey { get; set; }
            public string CustomizationName => "Test";
            public string CustomizationVersion => "1";
        }
    }
}
