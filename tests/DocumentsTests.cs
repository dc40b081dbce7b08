using System;
using System.Drawing.Imaging;
using System.IO;
using Documents;
using Xunit;

namespace Tests
{
    public class DocumentsTests
    {
        [Fact]
        public void ImageFormatsAndPathsResolve()
        {
            // A format built from a known GUID matches; any other GUID is "unknown".
            Assert.Equal("png", new ImageFormat(ImageFormat.Png.Guid).ToExtension());
            Assert.Equal("jpeg", ImageFormatExtensions.GetExtension(ImageFormat.Jpeg));
            Assert.Equal("unknown", new ImageFormat(Guid.NewGuid()).ToExtension());

            var rooted = Path.GetTempPath();
            Assert.Equal(rooted, PathHelper.ResolvePath(rooted));
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "a.xml"), PathHelper.ResolvePath("a.xml"));
        }
    }
}
