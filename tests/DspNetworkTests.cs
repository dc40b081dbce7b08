using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using ArmoniaClient;
using Microsoft.Win32;
using PowersoftSDK.Audio.Common.WCFService;
using s4vd;
using s4vgt;
using Licensing;
using s3;
using Complex = System.Numerics.Complex;
using s4sogll;
using Signals;
using Xunit;

namespace Tests
{
    public class DspNetworkTests
    {
        private static readonly SignalContext ThirdOctaves = new SignalContext(Enumerable.Range(0, 31).Select(i => 20 * Math.Pow(2, i / 3.0)).ToArray());

        /// <summary>The signal network of a line array of one box with the given inputs, as LinearArray builds it.</summary>
        private static SoundSourceNetworkModel Network(string inputs, SignalContext grid)
        {
            LinearraySource source = new LinearrayBlock(GllDataTests.ReadDefinition("BoxType=top;Top;" + inputs + "\n")).CreateSource();
            source.Definition.Elements[0].Level = 100;
            return new SoundSourceNetworkModel(new SoundSourceProcessor(source), grid);
        }

        [Fact]
        public void SourceGainDelayAndFilterMakeItsTransferFunctionAtAReceiver()
        {
            var grid = new SignalContext(new[] { 125.0, 250.0, 500.0 });
            var model = Network("hf,lf", grid);
            model.SetValue(1, -6);
            model.SetValues(new[] { 0.0, 0.002 });
            var filter = new TransferFunction(grid, new List<Complex> { new Complex(0.5, 0.5), new Complex(2, 0), new Complex(0, -1) });
            model.OutputFilterProcessors[1].Filter.TransferFunction = filter;
            Assert.Equal(-6, model.GetValue(1), 9);

            var scale = BandSpacing.ToBandSpec(grid);
            var air = new AirMedium(new AtmosphereState(), scale) { Temperature = 20, Humidity = 50, Pressure = 101325 };
            var metrics = new SpectrumSample(air, scale, scale, new eaba.SpectrumContext(eaba.SpectrumContext.InputSignalType.Program));
            var spectrum = new TransferFunction(grid, new List<Complex> { 1.0, new Complex(0, 1), 3.0 });
            var receiver = new S4.Core.Point3D(3, 4, 0);
            TransferFunction[] levels = new LevelDistributionCalculator().CalculateLevels(new ChannelGroupModel(new List<ISoundProject> { model }, metrics),
                new[] { new s4sisigui.ReceiverPoint(receiver) }, Tuple.Create(((ISoundProject)model).Keys[1], spectrum));

            for (int i = 0; i < grid.Count; i++)
            {
                double absorption = AtmosphereState.ComputeAbsorption(1, 20, 101325, 50, scale.FrequencyOfBand(i));
                double magnitude = Math.Pow(10, (100 - 20 * Math.Log10(5) - 5 * absorption) / 20) * Math.Pow(10, -6 / 20.0);
                Complex expected = magnitude * Complex.Exp(new Complex(0, -2 * Math.PI * grid[i] * (0.002 + 5 / air.SoundSpeed))) * filter[i] * spectrum[i];
                Assert.Equal(20 * Math.Log10(expected.Magnitude), 20 * Math.Log10(levels[0][i].Magnitude), 2); // the engine keeps levels in steps of 0.01 dB
                Assert.Equal(0, (levels[0][i] / expected).Phase, 9);
            }
        }

        [Fact]
        public void DesignedFirTapsGiveTheTargetDelayedByHalfTheirLength()
        {
            var target = new TransferFunction(ThirdOctaves, Enumerable.Repeat(new Complex(0.8, 0.6), 31).ToList());
            var settings = new AudioSettings { Steps = 256, Release = 0.5 };
            double[] taps = FirDesigner.Design(target, settings).Coefficients;
            Assert.Equal(settings.Steps, taps.Length);

            // Below 10 kHz the designer's 18 kHz low-pass leaves the level as it is.
            for (int k = 1; k < 50; k++)
            {
                Complex response = Enumerable.Range(0, taps.Length).Aggregate(Complex.Zero, (sum, n) => sum + taps[n] * Complex.Exp(new Complex(0, -2 * Math.PI * k * n / taps.Length)));
                Complex expected = target[0] * settings.Release * Math.Pow(-1, k);
                Assert.Equal(expected.Real, response.Real, 2);
                Assert.Equal(expected.Imaginary, response.Imaginary, 2);
            }
        }

        [Fact]
        public void GainFactorScalesTheFirsAtEveryFrequency()
        {
            // The FIRs that Transmit FIR, VirtualEQ and the FIR export design, with the dialog's gain factor 0.5 and 2.
            var session = (ISoundProject)Network("hf", ThirdOctaves);
            double[] half = SelectionConverter.ToSelectionList(session.Items, new AudioSettings { Attack = 0.5 }).Single().Coefficients;
            double[] twice = SelectionConverter.ToSelectionList(session.Items, new AudioSettings { Attack = 2 }).Single().Coefficients;
            for (int n = 0; n < half.Length; n++)
                Assert.Equal(4 * half[n], twice[n], 9);
        }

        /// <summary>
        /// A line array of the definition, built by the container's source builder as SoundSourceFactory2 builds it
        /// once the licence check has read the file: its system entry, active as a licensed file makes it, and the
        /// project's settings that the scene's source list hands on.
        /// </summary>
        internal static IEditableSoundSource LineArray(ShellTests.Shell shell, string definition)
        {
            SystemView view = LineArrayTests.View(definition);
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(SystemItemBase).GetField("source", flags).SetValue(view, new ProjectFile("L1.gll", "L1", "Acme", 2, DateTime.Now, null, "", BRASATRA.Focus.Model.SystemDefinitionType.Linearray, view.SystemData.Data, null));
            typeof(SystemItemBase).GetProperty("IsActive").SetValue(view, true);
            object sources = shell.Scene.SoundSourcesManager;
            Func<string, object> field = name => typeof(SoundArray).GetField(name, flags).GetValue(sources);
            return shell.Container.GetContainer().Resolve<IBuilder<IEditableSoundSource, SystemView, LinearrayBlock>>().Build(view, new SourceBuilder().CreateLinearray(view.SystemData),
                (IMetrics)field("calcSettings"), (ProcessorArrays.SignalBuffer)field("soundSourceInput"), (ProcessorArrays.SignalBuffer)field("referenceInput"), (GlobalNetwork)field("globalNetwork"), (IValueHolder3)field("boxHighlighting"));
        }

        [Fact]
        public void TransmitVirtualEqSendsEachOutputTheFirOfItsInputToTheArmoniaService()
        {
            var service = new ArmoniaServiceStandIn(new[] { DspSchemaFactory.CreateKh6Schema("top", 3) });
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/Armonia/";
            listener.Stop();
            Registry.SetValue(ArmoniaKey, "Armonia Service Address", address);
            // Opened where no window's message loop would take its calls, as a service of its own process.
            System.Threading.Tasks.Task.Run(() => service.Open(new Uri(address))).Wait();
            var shown = new List<string>();
            // The settings dialog is confirmed and the message that follows is read and closed.
            var answer = new System.Windows.Forms.Timer { Interval = 100 };
            answer.Tick += (sender, e) =>
            {
                foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(form => form.Visible).ToList())
                    if (form is s4fgwi.FirGenerationSettingsEditor) ((System.Windows.Forms.Button)form.AcceptButton).PerformClick();
                    else { shown.Add(form.GetType().Name); form.Close(); }
            };
            try
            {
                using (var shell = new ShellTests.Shell())
                {
                    // Three boxes of one input each: a source of three outputs.
                    IEditableSoundSource source = LineArray(shell, LineArrayTests.Definition);
                    ISoundProject session = source.Session;

                    // The licence check passes no source: Edit > "Transmit VirtualEQ FIRs to Armonia" sends nothing and says nothing.
                    var transmitter = (ArmoniaTransmitter)shell.Container.GetContainer().Resolve<IItemSink>();
                    transmitter.TransmitFir(source);
                    Assert.Empty(service.Received);

                    // Behind the check: the transmitter's own transfer.
                    answer.Start();
                    typeof(ArmoniaTransmitter).GetMethod("Transmit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(transmitter, new object[] { source });
                    Assert.Single(shown);

                    var driver = new ArmoniaDriver(new SchemaRepository(new ArmoniaClientFactory()));
                    var settings = new AudioSettings { Release = 1, Shape = driver.GetShape("top") };
                    settings.Steps = driver.GetSteps("top", settings.Shape);
                    List<ChannelData> firs = SelectionConverter.ToSelectionList(session.Items, settings);
                    var outputs = service.Received.Single().DSPs.Single().Inputs.Single().OutputChannels.Select(output => output.Channel).ToArray();
                    Assert.Equal(3, outputs.Length);
                    for (int i = 0; i < outputs.Length; i++)
                        Assert.Equal(firs[i].Coefficients, outputs[i].FIR.Taps); // a new network routes input i to output i
                }
            }
            finally
            {
                answer.Dispose();
                service.Close();
                Registry.CurrentUser.OpenSubKey(@"SOFTWARE\BELREREX\DSP Communication Service", true).DeleteValue("Armonia Service Address");
            }
        }

        private const string ArmoniaKey = @"HKEY_CURRENT_USER\SOFTWARE\BELREREX\DSP Communication Service";

        /// <summary>A source as FirBatchSender reads it: its label and its signal network.</summary>
        private class Source : LinearArray
        {
            private readonly ISoundProject session;
            public Source(string label, ISoundProject session) { Label = label; this.session = session; }
            public override ISoundProject Session => session;
            public override IAudioProject Parent => session.Parent;
            public override TransportState Mode => TransportState.Playing;
            public override string Label2 => Label;
        }

        [Fact]
        public void TransmitFirSendsEachOutputTheFirOfItsInputToTheDriverInTheDriversFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            int port;
            using (var standIn = new DspDriverStandIn())
            {
                standIn.Start(0);
                port = standIn.Port;
                File.WriteAllLines(folder + "dsp.driver", new[] { "DSP", "localhost:" + standIn.Port, "" });
                var session = (ISoundProject)Network("hf,lf", ThirdOctaves);
                var settings = new AudioSettings { Steps = 128 };

                // What FirBatchSender does once the licence check and the settings dialog let it.
                var server = new DspConfiguration.DriverDiscovery(folder).Applications.Single();
                new DriverClient(new ArmoniaThriftClient(new ArmoniaClientSettings { Host = "localhost", Port = server.Port, Protocol = ThriftProtocol.Binary })).Transmit(new[] { new Source("Left", session) }, settings);

                List<ChannelData> firs = SelectionConverter.ToSelectionList(session.Items, settings);
                Assert.Equal(new[] { 0, 1 }, standIn.Received.Select(command => command.Channel));
                foreach (FirCommand command in standIn.Received)
                {
                    Assert.Equal(new object[] { "Left", settings.Shape.Hertz, false }, new object[] { command.Source, command.SampleRate, command.Bypass });
                    Assert.Equal(firs[command.Channel].Coefficients, command.Taps); // a new network routes input i to output i
                }
            }
            // A driver that no longer listens is a failed connection, which FirBatchSender reports as such.
            Assert.Throws<ServerConnectionException>(() => new DriverClient(new ArmoniaThriftClient(new ArmoniaClientSettings { Host = "localhost", Port = port, Protocol = ThriftProtocol.Binary })).Transmit(new ISoundSourceItem[0], new AudioSettings()));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TransmitFirStopsAtAnEmptyProjectAndAtTheLicenceCheck()
        {
            var boxes = new MessageBoxes();
            var sender = new FirBatchSender(new s4fgwi.FirGenerationSettingsEditorFactory(), boxes, new AccessFilter(new LicenceChecker()));
            sender.SendFirs(new List<ISoundSourceItem>());
            sender.SendFirs(new ISoundSourceItem[] { new Source("Left", Network("hf", new SignalContext(new[] { 125.0, 250.0 }))) });
            string error = BRASATRA.Focus.Strings.DspCommHeading + ": " + BRASATRA.Focus.Strings.DspCommError + " ";
            Assert.Equal(new[] { error + BRASATRA.Focus.Strings.DspCommNoSoundSources, error + BRASATRA.Focus.Strings.DspCommNoLicensedSources }, boxes.Shown);
        }

        [Fact]
        public void MatrixSpreadsInputsInBlocksAndAppliesOnlyAChangedRouting()
        {
            var matrix = new SoundSourceMatrix(3, 7);
            Assert.Equal(new[] { 3, 2, 2 }, Enumerable.Range(0, 3).Select(input => matrix.GetConnections(input).Count));
            Assert.Equal(new[] { 0, 1, 2 }, matrix.GetConnections(0).OrderBy(output => output));
            var changes = new List<SoundSourceMatrix.ChangeFlags>();
            matrix.Changed += changes.Add;
            matrix.Apply(matrix.Snapshot());
            Assert.Empty(changes);

            var other = new SoundSourceMatrix(2, 7);
            other.MoveUp(0, 6);
            matrix.Apply(other.Snapshot());
            Assert.Equal(SoundSourceMatrix.ChangeFlags.CellCount | SoundSourceMatrix.ChangeFlags.RowCount, changes.Single());
            Assert.Equal(2, matrix.InputCount);
            Assert.Equal(other.Snapshot().GetConnections().Select(entry => (entry.InputIndex, entry.OutputIndex)), matrix.Snapshot().GetConnections().Select(entry => (entry.InputIndex, entry.OutputIndex)));
        }

        [Fact]
        public void SpectrumIsResampledLinearlyOverTheBandsAndHeldBeyondItsEnds()
        {
            var spectrum = new FilteredSpectrum(new SignalContext(new[] { 125.0, 250.0, 500.0 }));
            for (int i = 0; i < 3; i++)
                spectrum[i] = new GainValue(1 + i * i);
            var template = new SignalContext(Enumerable.Range(-3, 13).Select(i => 125 * Math.Pow(2, i / 3.0)).ToArray());
            FilteredSpectrum result = new TransferFunctionProduct().Multiply(spectrum, template);
            for (int i = 0; i < template.Count; i++)
            {
                double band = Math.Max(0, Math.Min(2, (i - 3) / 3.0));
                int lower = Math.Min((int)band, 1);
                Assert.Equal(spectrum[lower].Value + (band - lower) * (spectrum[lower + 1].Value - spectrum[lower].Value), result[i].Value, 9);
            }
        }

        /// <summary>Message boxes are read instead of shown, so the test needs no one to close them.</summary>
        private class MessageBoxes : FileDialogs.MessageBoxFactoryBase
        {
            public readonly List<string> Shown = new List<string>();
            public FileDialogs.MessageBoxDialogBase CreateMessageBox() => new Box(Shown);
            private class Box : FileDialogs.MessageBoxDialogBase
            {
                private readonly List<string> shown;
                public Box(List<string> shown) { this.shown = shown; }
                public FileDialogs.MessageButtonsKind Buttons { get; set; }
                public FileDialogs.MessageIconKind Icon { get; set; }
                public string Caption { get; set; }
                public string Text { get; set; }
                public FileDialogs.MessageResult Show() { shown.Add(Caption + ": " + Text); return default(FileDialogs.MessageResult); }
            }
        }
    }
}
