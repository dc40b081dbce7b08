using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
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
            ColorServices.Write(new IColorWriter[] { peak, low, high }, store, "eq", new SaveState());
            var reloaded = new BinaryStore();
            reloaded.S4FileLoadFromByteArray(store.S4FileSaveToByteArray(true), true);
            var bands = new List<IFrequencyResponse>();
            ColorServices.Read(bands, reloaded, "eq", new LoadState());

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
            peak.PropertyChanged += (sender, args) => changed.Add(args.PropertyName);
            peak.QFactor = 15;
            peak.Frequency = 5;
            peak.Frequency = 22;
            Assert.Equal(new[] { "QFactor", "Frequency" }, changed);
            Assert.Equal(22, peak.Frequency);
        }

        [Fact]
        public void FilterBankMultipliesItsSoundingFiltersWithTheGlobalValuesAndKeepsThemThroughTheStore()
        {
            FilterModelInitializer.Initialize();
            ProcessorArrays.NetworkInitializer.Register();
            var peak = new PeakSymFilter { Frequency = 1000, Gain = 6, QFactor = 2 };
            var low = new LowShelfFilter { Frequency = 200, Gain = -4 };
            var bank = new FilterBank(new Signals.FilterBankProcessor()) { Gain = new Signals.DecibelGain(3), Delay = 0.001, IsPolarityInverted = true };
            bank.Filters.Add(peak);
            bank.Filters.Add(low);
            low.Bypass = true;
            var grid = new Signals.SignalContext(new[] { 50d, 1000, 5000 });
            Func<FilterBank, Signals.ComplexSignal> run = b =>
            {
                var input = new Signals.ComplexSignal(grid);
                var output = new Signals.ComplexSignal(grid.Count);
                for (var i = 0; i < grid.Count; i++) input[i] = new Complex(0.5, 0.25);
                b.UnderlyingProcessor.ProcessComplex(new[] { input }, new[] { output });
                return output;
            };
            var result = run(bank);
            for (var i = 0; i < grid.Count; i++)
            {
                var h = peak.Response.ResponseAt(grid[i]);
                var expected = new Complex(0.5, 0.25) * -Math.Pow(10, 3 / 20.0) * Complex.Exp(new Complex(0, -2 * Math.PI * grid[i] * 0.001)) * new Complex(h.Real, h.Imaginary);
                Assert.Equal(0, (result[i] - expected).Magnitude, 9);
            }

            var store = new BinaryStore();
            ColorServices.Write(bank, store, "veq", new SaveState());
            var reloaded = new BinaryStore();
            reloaded.S4FileLoadFromByteArray(store.S4FileSaveToByteArray(true), true);
            var loaded = (FilterBank)ColorServices.Read(reloaded, "veq", new LoadState());
            Assert.Equal(new[] { typeof(PeakSymFilter), typeof(LowShelfFilter) }, loaded.Filters.Select(filter => filter.GetType()));
            Assert.Equal(new object[] { 3d, 0.001, true, false }, new object[] { loaded.Gain.Decibels, loaded.Delay, loaded.IsPolarityInverted, loaded.IsBypassed });
            var loadedResult = run(loaded);
            Assert.Equal(Enumerable.Range(0, grid.Count).Select(i => result[i]), Enumerable.Range(0, grid.Count).Select(i => loadedResult[i]));

            var changed = new List<string>();
            loaded.PropertyChanged += (sender, args) => changed.Add(args.PropertyName);
            loaded.IsBypassed = true;
            loaded.Filters[1].Bypass = false;
            Assert.Equal(new[] { "GlobalBypass" }, changed);
            Assert.All(Enumerable.Range(0, grid.Count).Select(i => run(loaded)[i]), value => Assert.Equal(new Complex(0.5, 0.25), value));
            loaded.IsBypassed = false;
            Assert.Equal(peak.MagnitudeDb(200) + low.MagnitudeDb(200) + 3, loaded.MagnitudeDb(200), 9);
        }
    }
}
