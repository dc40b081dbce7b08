using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Licensing;
using s3;
using s4sogll;
using Signals;
using Xunit;

namespace Tests
{
    public class MappingEngineTests
    {
        /// <summary>A source group over the program's processor, as SoundSourceBase.AddSource hands the driver requests on.</summary>
        private sealed class Group : ISourceGroup
        {
            private readonly SoundSourceProcessor processor;
            public Group(SoundSourceProcessor processor) { this.processor = processor; }
            public event Action Changed { add { } remove { } }
            public object Tag => this;
            public IEnumerable<ProcessorArrays.Input> Sources => processor.InputPorts;
            public int Count => processor.InputPorts.Count;
            public GeometryBatch AddSource(ProcessorArrays.Input request, IEnumerable<S4.Core.Point3D> points, SignalContext template, AirMedium interval)
            {
                var targets = points.ToArray();
                var spectra = new TransferFunction[targets.Length];
                var delays = new double[targets.Length];
                ((IAudioProject)processor).Configure(request, targets, new TransferFunction(template, Enumerable.Repeat(System.Numerics.Complex.One, template.Count)), interval, false, spectra, delays);
                return new GeometryBatch(spectra, delays, true);
            }
        }

        [Fact]
        public void DirectSoundFollowsDistanceAndAirAndIsCachedUntilAPointMoves()
        {
            LinearraySource source = new LinearrayBlock(GllDataTests.ReadDefinition("BoxType=top;Top;hf\n")).CreateSource();
            source.Definition.Elements[0].Level = 110;
            var grid = new SignalContext(new[] { 250.0, 2000.0, 8000.0 });
            var scale = BandSpacing.ToBandSpec(grid);
            var air = new AirMedium(new AtmosphereState(), scale) { Temperature = 20, Humidity = 40, Pressure = 101325 };
            var group = new Group(new SoundSourceProcessor(source));
            var points = new List<Sample> { new Sample(new Geometry.Point3D(3, 4, 0), ViewFlags2.OptionA), new Sample(new Geometry.Point3D(0, 30, 2), ViewFlags2.OptionA) };
            var drivers = new List<TransferFunction> { new TransferFunction(grid, Enumerable.Repeat(new System.Numerics.Complex(1, 0), grid.Count)) };
            ISolver solver = new CachedDirectSoundCalculator(new SoundPathCalculatorFactory(new TransferFunctionProduct()).Create(),
                new LruCacheFactory().Wrap(new NullCacheFactory().CreateNullCache()));

            SpectrumResult result = solver.Solve(group, points, grid, drivers, new[] { 0.0 }, air, grid);
            for (int p = 0; p < points.Count; p++)
            {
                double r = Math.Sqrt(Math.Pow(points[p].Position.X, 2) + Math.Pow(points[p].Position.Y, 2) + Math.Pow(points[p].Position.Z, 2));
                Assert.Equal(r / air.SoundSpeed, result.Delays[p], 9);
                for (int band = 0; band < grid.Count; band++)
                {
                    double absorption = AtmosphereState.ComputeAbsorption(1, 20, 101325, 40, scale.FrequencyOfBand(band));
                    // The engine keeps levels in steps of 0.01 dB.
                    Assert.Equal(110 - 20 * Math.Log10(r) - absorption * r, 20 * Math.Log10(result.FilteredTransferFunctions[p][band].Value), 2);
                }
            }
            Assert.Same(result, solver.Solve(group, points, grid, drivers, new[] { 0.0 }, air, grid));
            // A change in the first point (hashed before everything else) must not hit the cached result.
            var moved = new List<Sample> { new Sample(new Geometry.Point3D(6, 8, 0), ViewFlags2.OptionA), points[1] };
            SpectrumResult again = solver.Solve(group, moved, grid, drivers, new[] { 0.0 }, air, grid);
            Assert.NotSame(result, again);
            Assert.Equal(20 * Math.Log10(2), 20 * Math.Log10(result.FilteredTransferFunctions[0][0].Value / again.FilteredTransferFunctions[0][0].Value), 1);
        }

        [Fact]
        public void ResultCacheEvictsTheLeastRecentlyUsedByTransferFunctionCount()
        {
            IBlockStore cache = new LruCacheFactory().Wrap(new NullCacheFactory().CreateNullCache());
            Func<int, SpectrumResult> result = count => new SpectrumResult { TransferFunctions = new TransferFunction[count] };
            SpectrumResult first = result(LruCache.MaxCapacity / 2), second = result(LruCache.MaxCapacity / 4);
            cache.Set(1, first);
            cache.Set(2, second);
            Assert.Same(first, cache.Get(1).Value);
            // The third passes the capacity: the second, now the least recently read, goes.
            cache.Set(3, result(LruCache.MaxCapacity / 3));
            Assert.False(cache.Get(2).HasValue);
            Assert.Same(first, cache.Get(1).Value);
        }

        /// <summary>A line array of one box at the origin: its processor and flat driver spectra, built behind the licence check.</summary>
        private class Source : LinearArray
        {
            private readonly SoundSourceProcessor processor;
            private readonly ProcessorArrays.SignalBuffer spectra;
            private readonly ThreadSafeDoubleList delays = new ThreadSafeDoubleList();
            public Source(Signals.SignalContext grid)
            {
                LinearraySource source = new LinearrayBlock(GllDataTests.ReadDefinition("BoxType=top;Top;hf\n")).CreateSource();
                source.Definition.Elements[0].Level = 110;
                processor = new SoundSourceProcessor(source);
                spectra = new ProcessorArrays.SignalBuffer(1, true, grid);
                // Driven at 2.83 V, the reference amplitude of the element's level.
                for (int band = 0; band < grid.Count; band++) spectra.Values[0][band] = 2.828427;
                // As SourceViewer publishes the input delays.
                delays.CanStart();
                delays.Count = 1;
                delays.Pause();
            }
            public override IAudioProject Parent => processor;
            public override ProcessorArrays.SignalBuffer Bounds => spectra;
            public override ThreadSafeDoubleList Route => delays;
        }

        [Fact]
        public void TwoEqualSourcesSumAtEveryZonePointAsTheSummationSettingsSay()
        {
            using (var shell = new ShellTests.Shell())
            {
                var container = shell.Container.GetContainer();
                var grid = shell.Scene.SceneHost.Config.MinimumPoint;
                var points = new MappingPoints { Lines = new[] { new Sample(new Geometry.Point3D(3, 4, 0), ViewFlags2.OptionA), new Sample(new Geometry.Point3D(0, 20, 2), ViewFlags2.OptionA) } };
                foreach (Sample point in points.Lines)
                    point.ComparisonData = new ValueStore();
                // Handed on as the area's points mapper hands them on: an update started and finished.
                points.CanStart();
                points.Pause();
                IItemGroup levels = container.Resolve<IItemGroupProvider>().Create();
                var done = new ManualResetEventSlim();
                levels.Changed += () => { if (levels.Items.Count == 2) done.Set(); };
                IJobRunner job = container.Resolve<IJobRunnerFactory>().Create(points, new AlwaysEnabledSimulationSettings(), levels, new ProgressReporter2(),
                    container.Resolve<ISolverFactory>().Create(), true, ThreadPriority.Normal);
                var sources = new[] { new Source(grid), new Source(grid) };
                foreach (var source in sources)
                    job.Run(new AcousticSourceDataObject(source), container.Resolve<IItemLocator>().Create(source));
                for (int i = 0; i < 200 && !done.IsSet; i++) { Application.DoEvents(); Thread.Sleep(50); }
                Assert.True(done.IsSet, levels.Items.Count.ToString());
                job.Stop();
                var air = container.Resolve<IRenderableSource>().Data;
                var scale = s3.BandSpacing.ToBandSpec(grid);
                // With complex summation on (the default), the equal sources add coherently (+6 dB) below the
                // threshold frequency and in power (+3 dB) above it, crossfaded over the three bands around it.
                IRange summation = container.Resolve<IRange>();
                int threshold = Enumerable.Range(0, grid.Count).OrderBy(band => Math.Abs(grid[band] - summation.Threshold)).First();
                Assert.True(summation.IsActive);
                foreach (Sample point in levels.Items)
                {
                    double r = Math.Sqrt(point.Position.X * point.Position.X + point.Position.Y * point.Position.Y + point.Position.Z * point.Position.Z);
                    var one = point.ComparisonData.Load(sources[0]);
                    for (int band = 0; band < grid.Count; band++)
                    {
                        double absorption = s3.AtmosphereState.ComputeAbsorption(1, air.Temperature, air.Pressure, air.Humidity, scale.FrequencyOfBand(band));
                        // The engine keeps levels in steps of 0.01 dB.
                        Assert.Equal(110 - 20 * Math.Log10(r) - absorption * r, one[band], 0.01);
                        double inPower = Math.Min(1, Math.Max(0, (band - threshold + 2) * 0.25));
                        Assert.Equal(one[band] + 10 * Math.Log10(2) * (2 - inPower), point.Coefficients[band], 6);
                    }
                }
            }
        }
    
        [Fact]
        public void TopViewMapFollowsTheArrayWhenItsPositionIsTyped()
        {
            using (var shell = new ShellTests.Shell())
            using (var panel = new PositionOrientationPanel())
            {
                LinearArray array = LineArrayTests.Place(shell);
                shell.Scene.SoundSources = new List<ISoundSourceItem> { array };
                BackgroundMappingWorker.SharedSettings = sample => sample.Coefficients.Max();
                FormHost.HostForm = new Form();
                FormHost.HostForm.CreateControl();
                // Mapping on, as the top view subscribes; the map's loudest point, once every point has its level.
                using (IDisposable mapping = shell.Container.GetContainer().Resolve<ISubscriber>().Subscribe(new AggregateProgress()))
                {
                    var field = typeof(SoundMapCoordinator).GetField("samples", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    Func<List<Sample>, Sample> loudest = before =>
                    {
                        var samples = before;
                        for (int i = 0; i < 600 && (samples == before || samples.Count < 100); i++) { Application.DoEvents(); Thread.Sleep(50); samples = (List<Sample>)field.GetValue(mapping); }
                        return samples.OrderByDescending(sample => sample.Coefficients.Max()).First();
                    };
                    Assert.Equal(0, loudest(null).Position.X, 2.5);
                    // X = 55 typed in the Object properties: the map is worked out again around the array's new place.
                    List<Sample> atStart = (List<Sample>)field.GetValue(mapping);
                    panel.SetSoundSource(array);
                    panel.PositionX = Persistence2.Units.ToImperialLength(55);
                    Assert.Equal(55, loudest(atStart).Position.X, 2.5);
                }
                BackgroundMappingWorker.SharedSettings = null;
                FormHost.HostForm.Dispose();
                FormHost.HostForm = null;
            }
        }

        [Fact]
        public void MappingWithALineArrayGivesEveryZonePointALevelThatFallsWithDistance()
        {
            using (var shell = new ShellTests.Shell())
            {
                // A line array added to the project and selected for the mapping, as the mapping toolbar selects it.
                var source = (ISoundSourceItem)DspNetworkTests.LineArray(shell, LineArrayTests.Definition);
                shell.Scene.SoundSourcesManager.Contains(source);
                shell.Scene.SoundSources = new List<ISoundSourceItem> { source };
                // The level the main form reads from each point's levels (here the loudest band), and the main form that hands the results on.
                BackgroundMappingWorker.SharedSettings = sample => sample.Coefficients.Max();
                FormHost.HostForm = new Form();
                FormHost.HostForm.CreateControl();
                // Subscribed as the top view subscribes when mapping is on: one points mapper and calculation per zone area.
                using (IDisposable mapping = shell.Container.GetContainer().Resolve<ISubscriber>().Subscribe(new AggregateProgress()))
                {
                    const System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                    var points = (Dictionary<IEditableItem, IDataModel>)typeof(SoundMapCoordinator).GetField("dataModels", hidden).GetValue(mapping);
                    var samples = new List<Sample>();
                    for (int i = 0; i < 600 && (samples.Count == 0 || samples.Count < points.Values.Sum(area => area.Lines?.Count ?? 0)); i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                        samples = (List<Sample>)typeof(SoundMapCoordinator).GetField("samples", hidden).GetValue(mapping);
                    }
                    Assert.True(samples.Count > 100, samples.Count.ToString());
                    // Along the row through the loudest point the level falls with the distance from it.
                    Sample loudest = samples.OrderByDescending(sample => sample.Coefficients.Max()).First();
                    var row = samples.Where(sample => sample.Position.Y == loudest.Position.Y).OrderBy(sample => Math.Abs(sample.Position.X - loudest.Position.X)).Select(sample => sample.Coefficients.Max()).ToList();
                    Assert.True(row.Count > 2);
                    Assert.All(row.Zip(row.Skip(1), (near, far) => near - far), fall => Assert.True(fall > 0, string.Join(" ", row)));
                    // The top view's colours span the levels of the map (of the points the level statistics count).
                    var legend = shell.Container.GetContainer().Resolve<IViewPort>();
                    for (int i = 0; i < 200 && float.IsNaN(legend.CloneTvRange().MaxValue); i++) { Application.DoEvents(); Thread.Sleep(50); }
                    var range = legend.CloneTvRange();
                    Assert.True(range.MinValue >= samples.Min(sample => sample.Coefficients.Max()) - 0.01 && range.MaxValue <= samples.Max(sample => sample.Coefficients.Max()) + 0.01
                        && range.MaxValue - range.MinValue > 10, range.MinValue + ".." + range.MaxValue);
                }
                BackgroundMappingWorker.SharedSettings = null;
                FormHost.HostForm.Dispose();
                FormHost.HostForm = null;
            }
        }
}
}
