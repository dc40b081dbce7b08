using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BRASATRA.VirtualDSP.Schema;
using BRASATRA.VirtualDSP.ServerDiscovery;
using DspConfiguration;
using s4lo;
using Signals;
using Xunit;

namespace Tests
{
    public class DspConfigurationTests
    {
        private static void Await(Func<bool> condition)
        {
            // The watcher's thread changes the list while it is read here: a read that meets a change is tried again.
            Func<bool> settled = () => { try { return condition(); } catch (InvalidOperationException) { return false; } };
            for (int i = 0; i < 200 && !settled(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(settled());
        }

        [Fact]
        public void DiscoversDriversAddedAndRemovedWhileWatched()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "mixer.driver"), new[] { "Mixer", "localhost:9090", "Acme", "Main unit", "" });
            File.WriteAllLines(Path.Combine(folder, "short.driver"), new[] { "Short", "localhost:1" });
            File.WriteAllLines(Path.Combine(folder, "port.driver"), new[] { "Port", "localhost:x", "" });
            File.WriteAllLines(Path.Combine(folder, "mixer.txt"), new[] { "Text", "localhost:2", "" });
            var log = new List<string>();
            var discovery = new DriverDiscovery(Path.Combine(folder, "any"), log.Add);

            DriverApplication mixer = discovery.Applications.Single();
            Assert.Equal(new object[] { "Mixer", "localhost", 9090, "Acme", "Main unit" }, new object[] { mixer.DisplayName, mixer.HostName, mixer.Port, mixer.VendorName, mixer.Description });
            Assert.Contains("Invalid driver id file: missing lines", log);
            Assert.Contains("Invalid driver id file - invalid port ('x')", log);

            File.WriteAllLines(Path.Combine(folder, "amp.driver"), new[] { "Amp", "127.0.0.1:9191", "" });
            Await(() => discovery.Applications.Any(application => application.Port == 9191 && application.VendorName == ""));
            File.Delete(Path.Combine(folder, "mixer.driver"));
            Await(() => discovery.Applications.All(application => application.DisplayName == "Amp"));

            Assert.Throws<InvalidOperationException>(() => new DriverDiscovery(Path.Combine(folder, "gone", "any")));
        }

        [Fact]
        public void ChannelSchemaKeepsItsFirLimitsThroughTheStoreAndTheBlockChecksTapCounts()
        {
            SignalTypes.Register();
            DriverInitializer.Initialize();
            var rate = new SampleRate(48000);
            var fir = new FirSchema(ChannelPosition.CreateFixedFromEndAt(1), BlockAvailability.Switchable, new[] { new FirLimit(rate, new[] { 512, 128, 256 }) });
            var delay = new DelaySchema(ChannelPosition.CreateFree(), BlockAvailability.Switchable, 0.5, 0.001);
            var store = new BinaryStore();
            ColorServices.Write(new ChannelSchema(0, ActivationState.Active, new[] { new SampleRate(44100), rate }, 1, new[] { fir }, new FirBlockSchema[0], new[] { delay }), store, "c", new SaveState());
            var loadedStore = new BinaryStore();
            loadedStore.S4FileLoadFromByteArray(store.S4FileSaveToByteArray(true), true);
            var loaded = (ChannelSchema)ColorServices.Read(loadedStore, "c", new LoadState());

            Assert.Equal(new[] { 44100d, 48000d }, loaded.SampleRates.Select(r => r.Hertz));
            Assert.Equal(1, loaded.DefaultSampleRateIndex);
            Assert.True(loaded.Firs.Single().Position.IsValidAt(6, 8));
            Assert.Equal(new[] { 128, 256, 512 }, loaded.Firs.Single().LimitsAt(rate).Single().ValidTapCounts);

            var block = new ChannelBlock(1, new ChannelSchema(0, ActivationState.Active, new[] { rate }, 0, loaded.Firs, new FirBlockSchema[0], loaded.Delays));
            FirFilter filter = block.GetFir(0);
            Assert.Equal(512, filter.TapCount);
            var changes = new List<FirFilter.FirChange>();
            filter.Changed += changes.Add;
            filter.TapCount = 128;
            Assert.Equal(FirFilter.FirChange.TapsChanged | FirFilter.FirChange.FirChanged, changes.Single());
            Assert.Equal("Tried to set invalid tap count.", Assert.Throws<Exception>(() => filter.TapCount = 100).Message);
            Assert.Equal(128, filter.TapCount);
            block.GetControl(0).Value = 0.0127;
            Assert.Equal(0.013, block.GetControl(0).Value, 9);
        }

        [Fact]
        public void ProcessorSchemaGivesItsChannelLimitAlsoAfterLoading()
        {
            DriverInitializer.Initialize();
            var store = new BinaryStore();
            ColorServices.Write(new ProcessorSchema(7, 4, new ChannelSchema[0], "out", new string[0]), store, "p", new SaveState());
            Assert.Equal(4, ((ProcessorSchema)ColorServices.Read(store, "p", new LoadState())).MaxChannelCount);
        }

        [Fact]
        public void AlwaysOnBlocksAreEnabledAndUnavailableOnesAreNot()
        {
            var rate = new SampleRate(48000);
            foreach (var (availability, enabled) in new[] { (BlockAvailability.AlwaysOn, true), (BlockAvailability.NotAvailable, false) })
            {
                var fir = new FirSchema(ChannelPosition.CreateFree(), availability, new[] { new FirLimit(rate, 128) });
                Assert.Equal(enabled, new ContinuousControl(new DelaySchema(ChannelPosition.CreateFree(), availability, 0.5, 0.001)) { Enabled = !enabled }.Enabled);
                Assert.Equal(enabled, new FirFilter(fir, rate).Enabled);
                Assert.Equal(enabled, new MultiFirFilter(new FirBlockSchema(ChannelPosition.CreateFree(), availability, new[] { fir })).Enabled);
            }
        }
    }
}
