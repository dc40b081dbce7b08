using eaba;
using Xunit;

namespace Tests
{
    public class LinearArrayImportTests
    {
        [Fact]
        public void ElementKeepsGainAndFilterSettingsThroughTheConfigurationFile()
        {
            var preset = new Preset();
            var element = new ArrayElement { Gain = -3.5 };
            element.SetType("top", 2);
            element.SetFilter(0, "hfEq");
            FilterSettings settings = element.GetFilterSettings(0);
            settings.Gain = 1.5;
            settings.Bands.Add(new FilterBand { Gain = 2, Delay = 0.001 });
            Assert.Equal(0, element.GetFilterSettings(0).Gain);
            element.SetFilterSettings(0, settings);
            element.SetFilterSettings(1, settings);
            element.Update();
            preset.Elements.Add(element);

            var written = new S3.SystemDocument();
            preset.Write(written);
            var loaded = new S3.SystemDocument(true);
            loaded.Load(written.ToArray());
            var read = new Preset();
            read.Read(loaded);

            ArrayElement back = read.Elements[0];
            Assert.Equal(-3.5, back.Gain);
            Assert.Equal(new[] { 1.5, 2, 0.001 }, new[] { back.GetFilterSettings(0).Gain, back.GetFilterSettings(0).Bands[0].Gain, back.GetFilterSettings(0).Bands[0].Delay });
            // The second slot has no filter, so Update dropped its settings.
            Assert.Empty(back.GetFilterSettings(1).Bands);
        }
    }
}
