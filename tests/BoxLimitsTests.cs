using System.IO;
using System.Text;
using eaba;
using Xunit;

namespace Tests
{
    public class BoxLimitsTests
    {
        private static License ReadDefinition(string content)
        {
            var document = new S3.SystemDocument(true);
            document.Load(Encoding.UTF8.GetBytes("Manufacturer=Acme\nModel=L1\nVersion=2\nKind=LineArray\nBoxType=top;Top;in\nFrame=fly;Fly;top\n" + content));
            TELVETIX.Base.GeneralSystem header = null;
            Assert.True(TELVETIX.Base.GeneralSystemReader.TryRead(document, ref header));
            return License.Read(header, document);
        }

        [Fact]
        public void LimitsAreFoundByFrameAndKind()
        {
            License system = ReadDefinition("Limit=fly;MaxBoxes;12\nLimit=fly;MinBoxes;2\n");
            int max = system.Limits.IndexOf("fly", ElementEntry.LimitKind.MaxBoxes);
            Assert.Equal(12, system.Limits[max].Value);
            Assert.Equal(2, system.Limits[system.Limits.IndexOf("fly", ElementEntry.LimitKind.MinBoxes)].Value);
            Assert.Equal(-1, system.Limits.IndexOf("ground", ElementEntry.LimitKind.MaxBoxes));
            Assert.Throws<InvalidDataException>(() => ReadDefinition("Limit=fly;MostBoxes;12\n"));
        }

        [Fact]
        public void ConfigurationOfAnotherSystemFailsToRead()
        {
            License system = ReadDefinition("");
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "Type=fly\nElement=" + FormatBox("top") + "\n");
                BoxConfigurationReader.Read(file, system, out Preset configuration, out ReadResult result);
                Assert.Equal(ReadStatus.Succeeded, result.Status);
                Assert.Single(configuration.Elements);

                File.WriteAllText(file, "Type=fly\nElement=" + FormatBox("sub") + "\n");
                BoxConfigurationReader.Read(file, system, out configuration, out result);
                Assert.Equal(ReadStatus.Failed, result.Status);
                Assert.Contains("sub", result.Message);
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static string FormatBox(string type)
        {
            var element = new ArrayElement();
            element.SetType(type, 1);
            return element.Format();
        }
    }
}
