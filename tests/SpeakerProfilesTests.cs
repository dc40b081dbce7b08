using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using FileBundles;
using S4.Core;
using SpeakerProfiles;
using TELVETIX.Base;
using Xunit;

namespace Tests
{
    public class SpeakerProfilesTests
    {
        private class ThrowingLoader : IModelLoader
        {
            private readonly Exception exception;
            public ThrowingLoader(Exception exception) { this.exception = exception; }
            public Optional<GeneralSystem> LoadModel(byte[] content) { throw exception; }
        }

        private static byte[] Png(int width, int height, Color color)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(color);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        private static IFileBundle ReadGll(string text)
        {
            string path = FileBundlesTests.WriteFile("X1.gll", Encoding.UTF8.GetBytes(text));
            return new GllFileReader(new FileSystem()).TryLoad(path, new FileBundlesTests.ListLog()).Value;
        }

        private static ILoadResult Load(string text) => new GllLoaderFactory(new ModelLoader()).CreateLoader(ReadGll(text));

        private static string Gll(byte[] logo) => "Manufacturer=Acme\nModel=X1\nVersion=1.5\nKind=LineArray\nBackground=FF204060\nLogo=" + Convert.ToBase64String(logo) + "\n";

        [Fact]
        public void LoadsSpeakerModelThroughCachingFactory()
        {
            var factory = new CachingLoaderFactory(new GllLoaderFactory(new ModelLoader()), new BundleHasher());
            string gll = Gll(new byte[0]);
            ILoadResult result = factory.CreateLoader(ReadGll(gll));

            Assert.Equal(LoadStatus.Ok, result.Status);
            Assert.Equal("X1", result.Model.Value.ModelName);
            Assert.Equal("Line array", new ModelTypeNameProvider().GetTypeName(result.Model.Value));
            Assert.Same(result, factory.CreateLoader(ReadGll(gll)));
        }

        [Fact]
        public void LoadFailuresMapToTheirStatus()
        {
            IFileBundle file = ReadGll("Model=X1");
            foreach (var failure in new[] { Tuple.Create<Exception, LoadStatus>(new DllNotFoundException(), LoadStatus.DllNotFound), Tuple.Create<Exception, LoadStatus>(new BadImageFormatException(), LoadStatus.BadImageFormat) })
            {
                ILoadResult result = new GllLoaderFactory(new ThrowingLoader(failure.Item1)).CreateLoader(file);
                Assert.Equal(failure.Item2, result.Status);
                Assert.Equal("X1.gll", result.Message);
                Assert.False(result.Model.HasValue);
            }

            Assert.Equal(LoadStatus.InstantiationFailed, Load("Model=X1").Status);
            ILoadResult broken = Load("Manufacturer=Acme\nno separator");
            Assert.Equal(LoadStatus.UnknownError, broken.Status);
            Assert.StartsWith("X1.gll\r\n\r\n", broken.Message);

            var spk = new FileBundle(BundleType.Spk, new BundleFile("a.spk", new byte[0]));
            Assert.Throws<ArgumentException>(() => new GllLoaderFactory(new ModelLoader()).CreateLoader(spk));
        }

        [Fact]
        public void BannerShowsLogoScaledToBannerHeight()
        {
            GeneralSystem system = Load(Gll(Png(200, 100, Color.Red))).Model.Value;
            IImageResource banner = new BannerGenerator().CreateBanners(system).Single();

            Assert.Equal("acme.x1.1.50_Banner468", banner.Name);
            var picture = (Bitmap)banner.Picture;
            Assert.Equal(new Size(468, 60), picture.Size);
            Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(60, 30).ToArgb());
            Assert.Equal(0, picture.GetPixel(200 * 60 / 100 + 5, 30).A);

            // Unreadable logo data gives a plain banner in the background colour.
            var plain = (Bitmap)new BannerGenerator().CreateBanners(Load(Gll(new byte[] { 1, 2, 3 })).Model.Value).Single().Picture;
            Assert.Equal(unchecked((int)0xFF204060), plain.GetPixel(400, 30).ToArgb());
        }
    }
}
