using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Equalizer.Model;
using s4lo;
using Xunit;

namespace Tests
{
    public class EqualizerModelTests
    {
        [Fact]
        public void BandsAreClampedAndKeepTheirResponseThroughTheStore()
        {
            FilterModelInitializer.Initialize();
            var peak = new PeakSymFilter { Frequency = 10, Gain = 45, QFactor = 0.05, ShortLabel = "P1" };
            var low = new LowShelfFilter { Frequency = 30000, Gain = -12.346, Bypass = true };
            var high = new HighShelfFilter { Frequency = 1234.56789, Gain = 6 };
            Assert.Equal(new[] { 22, 30, 0.1 }, new[] { peak.Frequency, peak.Gain, peak.QFactor });
            Assert.Equal(new[] { 22400, -12.35 }, new[] { low.Frequency, low.Gain });
            Assert.Equal(1234.5679, high.Frequency);
            Assert.Equal(30, peak.MagnitudeDb(22), 6);
            Assert.Equal(-12.35, low.MagnitudeDb(20), 2);

            var store = new BinaryStore();
            ColorServices.ymli(new IColorWriter[] { peak, low, high }, store, "eq", new SaveState());
            var reloaded = new BinaryStore();
            reloaded.S4FileLoadFromByteArray(store.S4FileSaveToByteArray(true), true);
            var bands = new List<IFrequencyResponse>();
            ColorServices.ymli(bands, reloaded, "eq", new LoadState());

            var loadedPeak = Assert.IsType<PeakSymFilter>(bands[0]);
            Assert.Equal(new object[] { 22d, 30d, 0.1, "P1" }, new object[] { loadedPeak.Frequency, loadedPeak.Gain, loadedPeak.QFactor, loadedPeak.ShortLabel });
            Assert.True(Assert.IsType<LowShelfFilter>(bands[1]).Bypass);
            Assert.Equal(6, ((HighShelfFilter)bands[2]).Gain);
            foreach (double frequency in new[] { 50d, 1000, 8000 })
            {
                Assert.Equal(new IFrequencyResponse[] { peak, low, high }.Select(band => band.MagnitudeDb(frequency)), bands.Select(band => band.MagnitudeDb(frequency)));
            }
        }

        [Fact]
        public void ClampingToTheCurrentValueStillTellsListeners()
        {
            var peak = new PeakSymFilter { QFactor = 10, Frequency = 22 };
            var changed = new List<string>();
            peak.ValueChanged += (sender, args) => changed.Add(args.PropertyName);
            peak.QFactor = 15;
            peak.Frequency = 5;
            peak.Frequency = 22;
            Assert.Equal(new[] { "QFactor", "Frequency" }, changed);
            Assert.Equal(22, peak.Frequency);
        }
    }
}
