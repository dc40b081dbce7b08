using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using BRASATRA.Plugin.Persistence;
using BRASATRA.Plugin.SecondaryProperties;
using BRASATRA.Plugin.SystemDefinitionFilterData;
using BRASATRA.Plugin.TransferFunction;
using BRASATRA.Plugin.UndoHistory;
using BRASATRA.Plugin.VirtualDSP.OutputFilters;
using IXVALIN.Filters;
using IXVALIN.Filters.Gui.Interfaces;
using IXVALIN.Filters.Gui.WPF;
using IxvalinFilters;
using Licensing;
using Xunit;

namespace Tests
{
    public class IxvalinFiltersTests
    {
        // A filter of the system definition; the DSP is handed the filter itself as its transfer function.
        private class Filter : IFilter, ITransferFunction
        {
            public string DisplayName { get; set; }
            public string TypeId { get; set; }
            public ITransferFunction TransferFunction => this;
            public IReadOnlyList<double> Frequencies => new double[0];
            public IReadOnlyList<Complex> Values => new Complex[0];
        }

        // LF 1..3 and HF 10, 20 have local filters; the local set replaces HF 30 by 20.
        private class Gll : ISystemDefinitionFilterData, IFilterSet
        {
            public IEnumerable<IFilterSet> FilterSets => new[] { this };
            public string DisplayName => "Filters";
            public string TypeId => "Filters";
            public IEnumerable<IFilter> Filters { get; } =
                (from lf in new[] { "1_LOCA", "2_LOCB", "3_LOCC" }
                 from hf in new[] { "10_LOCX", "20_LOCY", "30_LOC_SET20" }
                 select new Filter { DisplayName = "LF_RDN" + lf + "_HF_RDN" + hf, TypeId = "LF" + lf.Split('_')[0] + "_HF" + hf.Split('_')[0] }).ToList();
        }

        private class Channel : IChannel
        {
            public int BoxIndex { get; set; }
            public int InputIndex => 0;
        }

        private class Channels : IOutputChannelsAccess
        {
            public IReadOnlyList<IChannel> ChannelInfos { get; private set; }
            public event Action ChannelInfosChanged;
            public void SetBoxes(int count)
            {
                ChannelInfos = Enumerable.Range(0, count).Select(i => new Channel { BoxIndex = i }).ToList();
                ChannelInfosChanged?.Invoke();
            }
        }

        private class Dsp : IOutputFilterAccess
        {
            public readonly SortedDictionary<int, string> Filters = new SortedDictionary<int, string>();
            public void SetFilter(int index, ITransferFunction transferFunction) => Filters[index] = ((Filter)transferFunction).TypeId;
        }

        // Keeps the plugin's data at each restore point, as the host's project does.
        private class Undo : IUndoHistory
        {
            private readonly IxvalinFiltersPluginInstance plugin;
            public readonly List<Tuple<string, byte[]>> Points = new List<Tuple<string, byte[]>>();
            public Undo(IxvalinFiltersPluginInstance plugin) { this.plugin = plugin; }
            public void CreateRestorePoint(string version, string name) => Points.Add(Tuple.Create(version, plugin.GetModel<IPersistentData>().Data));
        }

        private static (IxvalinFiltersPluginInstance, Channels, Dsp, Undo, FiltersViewModel) Create(int boxes)
        {
            var plugin = new IxvalinFiltersPluginInstance();
            var channels = new Channels();
            channels.SetBoxes(boxes);
            var dsp = new Dsp();
            var undo = new Undo(plugin);
            plugin.InjectModel<ISystemDefinitionFilterData>(new Gll());
            plugin.InjectModel<IOutputChannelsAccess>(channels);
            plugin.InjectModel<IOutputFilterAccess>(dsp);
            Assert.Throws<InvalidOperationException>(() => plugin.CreateController<ISecondaryPropertiesController>());
            plugin.InjectModel<IUndoHistory>(undo);
            var controller = (FiltersController)plugin.CreateController<ISecondaryPropertiesController>();
            return (plugin, channels, dsp, undo, (FiltersViewModel)controller.FiltersView);
        }

        [Fact]
        public void PluginStartsEveryBoxOnTheLowestFiltersAndFollowsTheChannels()
        {
            var (plugin, channels, dsp, _, panel) = Create(2);
            var controller = plugin.CreateController<ISecondaryPropertiesController>();
            Assert.Equal("Filters", controller.Title);
            Assert.Equal(UiFramework.Wpf, controller.SupportedFrameworks);
            Assert.Equal(new[] { "LF1_HF10", "LF1_HF10" }, dsp.Filters.Values);

            channels.SetBoxes(3);
            Assert.Equal("LF1_HF10", dsp.Filters[2]);
            Assert.Equal(3, panel.HighFrequencyFilterViews.Count);
            channels.SetBoxes(1);
            Assert.Single(panel.HighFrequencyFilterViews);
            Assert.Throws<NotSupportedException>(() => plugin.GetModel<ISecondaryPropertiesController>());
        }

        [Fact]
        public void ChoosingAFilterOrTheLocalSetSendsTheBoxesFiltersToTheDsp()
        {
            var (_, _, dsp, undo, panel) = Create(2);
            var box = (FilterViewModel)panel.HighFrequencyFilterViews[1];
            box.SelectedFilterRdnetToBindTo = "30";
            Assert.Equal(new[] { "LF1_HF10", "LF1_HF30" }, dsp.Filters.Values);
            Assert.Equal("Y", box.Description);
            Assert.Equal("High Frequency Filter changed", undo.Points.Last().Item1);

            // The local set has no HF 30: the box moves to its replacement.
            panel.FilterSetTypeIsLocal = true;
            Assert.Equal(new[] { "LF1_HF10", "LF1_HF20" }, dsp.Filters.Values);
            Assert.Equal("20", box.Name);
            Assert.Equal(FilterSetTypes.Local, box.ActiveFilterSet);
            Assert.Equal("Filter Set changed", undo.Points.Last().Item1);
            box.SelectedFilterRdnetToBindTo = "10";
            Assert.Equal("LF1_HF20", dsp.Filters[1]);
        }

        // Checking the Local radio button unchecks the Rdnet one, whose binding writes false: the local set stays chosen.
        [Fact]
        public void UncheckedFilterSetButtonKeepsTheCheckedSet()
        {
            var (_, _, dsp, _, panel) = Create(1);
            ((FilterViewModel)panel.HighFrequencyFilterViews[0]).SelectedFilterRdnetToBindTo = "30";
            panel.FilterSetTypeIsLocal = true;
            panel.FilterSetTypeIsRdnet = false;
            Assert.Equal(FilterSetTypes.Local, panel.ActiveFilterSet);
            Assert.Equal("LF1_HF20", dsp.Filters[0]);
        }

        [Fact]
        public void LiftsMoveAllBoxesAndCountAndUndoRestoresThem()
        {
            var (plugin, _, dsp, undo, panel) = Create(2);
            panel.HighFrequencyUp.Execute(null);
            Assert.Equal(1, panel.HighFrequencyLiftCounter);
            Assert.Equal(new[] { "LF1_HF20", "LF1_HF20" }, dsp.Filters.Values);
            panel.LowFrequencyDown.Execute(null);
            Assert.Equal(-1, panel.LowFrequencyLiftCounter);
            Assert.Equal(new[] { "LF2_HF20", "LF2_HF20" }, dsp.Filters.Values);
            Assert.Equal(new[] { "High Frequency Filter lifted", "Low Frequency Filter lifted" }, undo.Points.Select(p => p.Item1));

            plugin.GetModel<IPersistentData>().Data = undo.Points[0].Item2;
            Assert.Equal(0, panel.LowFrequencyLiftCounter);
            Assert.Equal(1, panel.HighFrequencyLiftCounter);
            Assert.Equal(new[] { "LF1_HF20", "LF1_HF20" }, dsp.Filters.Values);
            panel.HighFrequencyDown.Execute(null);
            Assert.Equal(new[] { "LF1_HF10", "LF1_HF10" }, dsp.Filters.Values);
        }

        // The Rdnet set has HF 30 above HF 20; the local set ends at HF 20.
        [Fact]
        public void HighFrequencyLiftUpIsOfferedWhileTheSelectedSetHasAFilterAbove()
        {
            var (_, _, dsp, _, panel) = Create(1);
            panel.HighFrequencyUp.Execute(null);
            Assert.Equal("LF1_HF20", dsp.Filters[0]);
            Assert.True(panel.HighFrequencyLiftUpEnabled);
            panel.FilterSetTypeIsLocal = true;
            Assert.False(panel.HighFrequencyLiftUpEnabled);
        }

        [Fact]
        public void PersistentDataRestoresTheFiltersOfAsManyBoxes()
        {
            var (plugin, _, dsp, _, panel) = Create(2);
            ((FilterViewModel)panel.HighFrequencyFilterViews[1]).SelectedFilterRdnetToBindTo = "20";
            panel.FilterSetTypeIsLocal = true;
            panel.LowFrequencyDown.Execute(null);
            var data = plugin.GetModel<IPersistentData>().Data;

            var (copy, _, copyDsp, _, copyPanel) = Create(2);
            copy.GetModel<IPersistentData>().Data = data;
            Assert.Equal(dsp.Filters, copyDsp.Filters);
            Assert.Equal(FilterSetTypes.Local, copyPanel.ActiveFilterSet);
            Assert.Equal(panel.LowFrequencyLiftCounter, copyPanel.LowFrequencyLiftCounter);
            Assert.Equal(data, copy.GetModel<IPersistentData>().Data);

            var (other, _, _, _, _) = Create(3);
            Assert.Throws<InvalidOperationException>(() => other.GetModel<IPersistentData>().Data = data);
        }

        // Behind the licence check: the filter module reads the array's definition through the check again, which refuses it
        // here, so it is handed the filters of the definition as the program's factory makes them after the check.
        private sealed class CheckedFilters : ISystemFilterProvider
        {
            private readonly eaba.License definition;
            public CheckedFilters(eaba.License definition) { this.definition = definition; }
            public ISystemDefinitionFilterData CreateFilterData(eaba.License license)
            {
                Assert.Null(license);
                return new SystemDefinitionFilterDataFactory(new s4sogll.ExtractTransferFunctionFromGenericFilterBank(), new s4sogll.SignalProcS3ToS4Converter()).CreateFilterData(definition);
            }
        }

        // A line array whose definition carries the plugin, placed from behind the definition licence check as LineArrayTests
        // places arrays: the container's builder attaches the plugin file it reads (unsigned, so left disabled) and hands it
        // its models; the steps get its page.
        private static void OnArrayWithThePlugin(Action<ShellTests.Shell, LinearArray, FiltersViewModel> steps)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dll");
            CompilerResults compiled = CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromSource(new CompilerParameters(new[] { typeof(IxvalinFiltersPluginInstance).Assembly.Location }, file),
                "public class Filters : IXVALIN.Filters.IxvalinFiltersPluginInstance, BRASATRA.Plugin.IPluginInstance { }");
            Assert.False(compiled.Errors.HasErrors);
            byte[] plugin = File.ReadAllBytes(file);
            File.Delete(file);
            string config = "<metadata><plugins><plugin file=\"filters.dll\" version=\"1.0\"><name value=\"Filters\" /><exceptionsFromNecessityForGll /></plugin></plugins></metadata>";
            string definition = LineArrayTests.Definition + "Filter=ixv;Filters;LF1_HF10:LF_RDN1_LOCA_HF_RDN10_LOCX:-2,LF1_HF20:LF_RDN1_LOCA_HF_RDN20_LOCY:-4,LF2_HF10:LF_RDN2_LOCB_HF_RDN10_LOCX:-3,LF2_HF20:LF_RDN2_LOCB_HF_RDN20_LOCY:-5\n"
                + "Plugin=config.xml;" + Convert.ToBase64String(Encoding.UTF8.GetBytes(config)) + "\nPlugin=filters.dll;" + Convert.ToBase64String(plugin) + "\n";
            var before = AudioCoverage.WindsorAppContainer.BeforeRegister;
            AudioCoverage.WindsorAppContainer.BeforeRegister = container => container.Register(Castle.MicroKernel.Registration.Component.For<ISystemFilterProvider>().Instance(new CheckedFilters(GllDataTests.ReadDefinition(definition))));
            try
            {
                using (var shell = new ShellTests.Shell())
                {
                    LinearArray array = LineArrayTests.Place(shell, definition);
                    var attached = shell.Container.GetContainer().Resolve<IPluginRegistry>().GetInstancesForScope(array.Store.ToString(), "SecondaryProperties").Single();
                    steps(shell, array, (FiltersViewModel)((FiltersController)attached.CreateController<ISecondaryPropertiesController>()).FiltersView);
                }
            }
            finally
            {
                AudioCoverage.WindsorAppContainer.BeforeRegister = before;
            }
        }

        // A filter chosen on the plugin's page reaches the box's output filter.
        [Fact]
        public void ArrayWhoseDefinitionCarriesThePluginIsBuiltWithItAndTheChosenFilterReachesItsOutput()
        {
            OnArrayWithThePlugin((shell, array, panel) =>
            {
                double Output(int box)
                {
                    var filter = array.Session.OutputFilterProcessors[box].Filter.TransferFunction;
                    return 20 * Math.Log10(filter[Enumerable.Range(0, filter.Context.Count).First(i => filter.Context[i] >= 1000)].Magnitude);
                }
                Assert.Equal(-2, Output(0), 6);
                ((FilterViewModel)panel.HighFrequencyFilterViews[0]).SelectedFilterRdnetToBindTo = "20";
                Assert.Equal(-4, Output(0), 6);
                panel.LowFrequencyDown.Execute(null);
                Assert.Equal(-5, Output(0), 6);
            });
        }

        // A lift on the plugin's page moves the receivers' 1 kHz levels by the filters' dB at once: every box from -2 to -5 dB.
        [Fact]
        public void FilterChosenOnThePluginsPageMovesTheReceiversLevels()
        {
            OnArrayWithThePlugin((shell, array, panel) =>
            {
                int band = shell.Scene.ContextB.IndexOfFrequency(1000);
                double before = ResultsTests.ReceiverSpectra(shell, array)[0].Coefficients[band];
                panel.HighFrequencyUp.Execute(null);
                panel.LowFrequencyDown.Execute(null);
                Assert.Equal(before - 3, ResultsTests.ReceiverLevel(shell, band, before - 3), 1);
            });
        }
    }
}
