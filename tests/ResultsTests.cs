using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Windows.Forms;
using Licensing;
using Signals;
using Xunit;

namespace Tests
{
    public class ResultsTests
    {
        private static void Mouse(Control chart, string method, MouseButtons button, int clicks, int delta, float x, float y)
        {
            var axes = (Charting.ChartControl)chart;
            var area = axes.ChartArea;
            int px = area.Left + (int)Math.Round((x - axes.XAxis.Minimum) / (axes.XAxis.Maximum - axes.XAxis.Minimum) * area.Width);
            int py = area.Bottom - (int)Math.Round((y - axes.LeftYAxis.Minimum) / (axes.LeftYAxis.Maximum - axes.LeftYAxis.Minimum) * area.Height);
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chart, new object[] { new MouseEventArgs(button, clicks, px, py, delta) });
        }

        private sealed class Tracker : IPairTracker
        {
            public IEnumerable<Tuple<IExecutableNode, Sample>> Pairs { get; set; }
            public event Action Changed;
            public void Raise() { Changed(); }
            public void Dispose() { }
        }

        [Fact]
        public void FrequencyChartLabelsBandsAndReadsTheLevelUnderTheMouse()
        {
            using (var shell = new ShellTests.Shell())
            using (var form = new Form { ClientSize = new System.Drawing.Size(600, 400) })
            {
                int resolution = MainForm.Settings2.FrequencyView_BandResolution;
                MainForm.Settings2.FrequencyView_BandResolution = (int)s3.LogScaleFactory.LogResolution.Metric;
                MainForm.Settings2.FrequencyView_AutoScale = true;
                var scale = s3.LogScaleFactory.Create(s3.LogScaleFactory.LogResolution.Metric);
                var receivers = Enumerable.Range(1, 2).Select(n => new NumberedPoint(n, 0, 1) { Number = n }).ToList();
                receivers.ForEach(((ReceiverCollection)shell.Scene.ReceiverManager).Add);
                var samples = receivers.Select(point => new Sample(new Geometry.Point3D(0, 0, 0), ViewFlags2.OptionE, new ObjectViewModel(point))
                    { Coefficients = Enumerable.Range(0, scale.BandCount).Select(band => 60.0 + point.Number * 10 + band % 5).ToArray() }).ToList();
                var tracker = new Tracker { Pairs = samples.Select(sample => Tuple.Create((IExecutableNode)sample.Tag, sample)).ToList() };
                SoundScene.BandLevelsFunc = (sample, kind) => sample.Coefficients;
                var hover = new List<string>();
                var chart = new FrequencyChart(tracker, new ActionForwarder(kind => { })) { Scene = shell.Scene, Dock = DockStyle.Fill, TopMarginPixels = 25f, HoverInfoHandler = (valid, text) => hover.Add(valid + text) };
                form.Controls.Add(chart);
                form.Show();
                tracker.Raise();

                Assert.Equal(Enumerable.Range(0, scale.BandCount).Select(band => scale.FormatFrequencyShort(band, false, true)), chart.BandLabels);
                Assert.Equal(-0.5f, chart.XAxis.Minimum);
                Assert.True(chart.LeftYAxis.Minimum < 70f && chart.LeftYAxis.Maximum > 84f);
                Mouse(chart, "OnMouseMove", MouseButtons.None, 0, 0, 7f, 75f);
                Assert.StartsWith("TrueF=" + chart.BandLabels[7] + "Hz | 7", hover.Last());

                chart.ReferenceNumber = 1; // levels relative to receiver 1: receiver 2 lies 10 dB above
                Assert.True(chart.LeftYAxis.Minimum <= 0f && chart.LeftYAxis.Maximum > 10f);
                Mouse(chart, "OnMouseMove", MouseButtons.None, 0, 0, 3f, 5f);
                Assert.StartsWith("TrueF=" + chart.BandLabels[3] + "Hz | +", hover.Last());
                Mouse(chart, "OnMouseMove", MouseButtons.None, 0, 0, 3f, chart.LeftYAxis.Maximum * 2);
                Assert.Equal("False", hover.Last());
                chart.Dispose();
                SoundScene.BandLevelsFunc = null;
                MainForm.Settings2.FrequencyView_BandResolution = resolution;
            }
        }

        // The receivers' spectra as the frequency response and time of arrival views are handed them: the sources selected
        // as the mapping toolbar selects them, two receivers inserted as the Insert receiver tool inserts them (40 m and
        // 70 m down the x axis), calculated by the container's receiver chain.
        internal static List<Sample> ReceiverSpectra(ShellTests.Shell shell, params ISoundSourceItem[] sources)
        {
            shell.Scene.SoundSources = sources.ToList();
            var tracker = shell.Container.GetContainer().Resolve<IPairTracker>();
            var insert = new LabelAdder(shell.Scene);
            insert.AddShape(new S4.Core.Point3D(40, 0, 1.2), new S4.Core.Point2D(0, 0), null);
            insert.AddShape(new S4.Core.Point3D(70, 0, 1.2), new S4.Core.Point2D(0, 0), null);
            for (int i = 0; i < 200 && !(tracker.Pairs.Count() == 2 && tracker.Pairs.All(pair => pair.Item2.IsValid)); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            return tracker.Pairs.Select(pair => pair.Item2).OrderBy(sample => sample.Position.X).ToList();
        }

        // The nearer receiver's level in band as the receiver chain has it once it comes to expected (to 0.05 dB), or after 5 s.
        internal static double ReceiverLevel(ShellTests.Shell shell, int band, double expected)
        {
            var tracker = shell.Container.GetContainer().Resolve<IPairTracker>();
            Func<double> level = () => tracker.Pairs.Select(pair => pair.Item2).Where(sample => sample.IsValid).OrderBy(sample => sample.Position.X).Select(sample => sample.Coefficients[band]).FirstOrDefault();
            for (int i = 0; i < 100 && Math.Abs(level() - expected) > 0.05; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            return level();
        }

        [Fact]
        public void FrequencyResponseAtAReceiverFallsWithFrequencyByTheAirsAbsorption()
        {
            using (var shell = new ShellTests.Shell())
            {
                // The program's default accuracy (high) calculates on 24 bands an octave; the views read the levels by
                // the scene's reference bands (third octaves).
                shell.Scene.CalculationAccuracy = s3.LogScaleFactory.LogResolution.TwentyFourthOctave;
                double[] levels = ReceiverSpectra(shell, LineArrayTests.Place(shell, LineArrayTests.OneSource))[0].Coefficients;
                s3.SampledScale bands = shell.Scene.ContextB;
                Assert.Equal(bands.BandCount, levels.Length);
                var air = shell.Container.GetContainer().Resolve<IRenderableSource>().Data;
                Func<int, double> absorption = band => s3.AtmosphereState.ComputeAbsorption(1, air.Temperature, air.Pressure, air.Humidity, bands.FrequencyOfBand(band));
                // From 4 kHz to 16 kHz the level falls by what the air takes over the ~40 m.
                int low = bands.IndexOfFrequency(4000), high = bands.IndexOfFrequency(16000);
                Assert.Equal((absorption(high) - absorption(low)) * 40.1, levels[low] - levels[high], 0.3);
            }
        }

        [Fact]
        public void EachSourcesLevelAtAReceiverIsItsOwn()
        {
            using (var shell = new ShellTests.Shell())
            {
                LinearArray near = LineArrayTests.Place(shell, LineArrayTests.OneSource), far = LineArrayTests.Place(shell, LineArrayTests.OneSource);
                far.End.X = -30;
                far.OnProjectChanged(shell, Option.PositionChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                List<Sample> receivers = ReceiverSpectra(shell, near, far);
                int band = shell.Scene.ContextB.IndexOfFrequency(1000);
                // What MainForm.GetSourceLevel loads for each source: at 40 m from one and 70 m from the other, the
                // nearer one is louder by the spreading over the distances; at 70 m and 100 m, by less.
                Assert.Equal(20 * Math.Log10(70 / 40.0), receivers[0].ComparisonData.Load(near)[band] - receivers[0].ComparisonData.Load(far)[band], 0.3);
                Assert.Equal(20 * Math.Log10(100 / 70.0), receivers[1].ComparisonData.Load(near)[band] - receivers[1].ComparisonData.Load(far)[band], 0.3);
            }
        }

        [Fact]
        public void TimeOfArrivalChartScalesToTheArrivalsOfTheSelectedReceiver()
        {
            using (var shell = new ShellTests.Shell())
            using (var form = new Form { ClientSize = new System.Drawing.Size(600, 400) })
            {
                MainForm.Settings2.TimeOfArrivalAutoScale = true;
                var sources = new[] { new LinearArray { Label = "A" }, new LinearArray { Label = "B" } };
                shell.Scene.SoundSources = sources;
                var point = new NumberedPoint(3, 0, 1) { Number = 1 };
                var sample = new Sample(new Geometry.Point3D(0, 0, 0), ViewFlags2.OptionE, new ObjectViewModel(point));
                sample.ChannelValues[sources[0]] = 0.010;
                sample.ChannelValues[sources[1]] = 0.0125;
                SoundScene.SourceLevelFunc = (candidate, source) => source == sources[0] ? -10 : -20;
                var tracker = new Tracker { Pairs = new[] { Tuple.Create((IExecutableNode)sample.Tag, sample) } };
                var chart = new TimeOfArrivalChart(tracker, new ObservableValue(), new ActionForwarder(kind => { })) { Scene = shell.Scene, Dock = DockStyle.Fill };
                form.Controls.Add(chart);
                form.Show();
                chart.SelectedPoint = point;
                tracker.Raise();

                Assert.Equal(12.5 - 10.0, chart.GetRelativeTime("B"), 6);
                Assert.Equal(-1f, chart.XAxis.Minimum, 4); // 10% of the spread, at least 1 ms, either side of the earliest (A)
                Assert.Equal(3.5f, chart.XAxis.Maximum, 4);
                Assert.Equal(-40f, chart.LeftYAxis.Minimum, 4); // at least 30 dB below the highest peak
                Exception unknown = Assert.Throws<Exception>(() => chart.GetRelativeTime("C"));
                Assert.EndsWith("Available are:\r\nA\r\nB\r\n", unknown.Message);
                SoundScene.SourceLevelFunc = null;
                chart.Dispose();
            }
        }

        private sealed class Producer : IImageProducer
        {
            public DistributionView View;
            public System.Drawing.Bitmap CreateImage() { return View.CaptureImageSized(200, 100); }
        }

        private static void SaveThroughDialog(Action save, string file)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Earlier dialogs stay in OpenForms hidden; a click that comes too early is repeated on the next tick.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.GetType().Name == "DialogForm" && form.Visible);
                if (dialog == null) return;
                dialog.Controls.OfType<ComboBox>().Last(box => box.GetType() == typeof(ComboBox)).Text = file;
                dialog.Controls.OfType<Button>().Single(button => button.Text == "Save").PerformClick();
            };
            timer.Start();
            try { save(); } finally { timer.Dispose(); }
        }

        [Fact]
        public void PictureIsExportedInEachFormat()
        {
            using (var view = Distribution(90f))
            {
                var command = new ImageExportCommand(new Producer { View = view }, new s4gwi.DialogFactory(), new WatermarkAdder(ActiveRendererProvider.GetRenderer()));
                foreach (var format in new[] { System.Drawing.Imaging.ImageFormat.Bmp, System.Drawing.Imaging.ImageFormat.Gif, System.Drawing.Imaging.ImageFormat.Jpeg, System.Drawing.Imaging.ImageFormat.Png, System.Drawing.Imaging.ImageFormat.Tiff })
                {
                    string extension = format == System.Drawing.Imaging.ImageFormat.Jpeg ? "jpg" : format == System.Drawing.Imaging.ImageFormat.Tiff ? "tif" : format.ToString().ToLowerInvariant();
                    string file = Path.Combine(Path.GetTempPath(), "picture." + extension);
                    File.Delete(file);
                    SaveThroughDialog(command.SaveToFile, file);
                    using (var image = System.Drawing.Image.FromFile(file))
                    {
                        Assert.Equal(format.Guid, image.RawFormat.Guid);
                        Assert.Equal(new System.Drawing.Size(200, 100), image.Size);
                    }
                }
                string upper = Path.Combine(Path.GetTempPath(), "picture.PNG");
                File.Delete(upper);
                SaveThroughDialog(command.SaveToFile, upper);
                using (var image = System.Drawing.Image.FromFile(upper))
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, image.RawFormat.Guid);
            }
        }

        [Fact]
        public void FilterAndGlobalFilterWindowsExportThePictureOfTheirCurves()
        {
            using (var shell = new ShellTests.Shell())
            {
                // MainForm tags File > Export picture > Export filter / Export global filter with these windows.
                var filter = (IImageSource)new PreviewController(shell.Scene).ReadState();
                var global = (IImageSource)new GlobalFilterHost(shell.Scene).GetFilter();
                Assert.False(filter.HasData());
                LineArrayTests.Place(shell);
                foreach (IImageSource window in new[] { filter, global })
                {
                    Assert.True(window.HasData());
                    System.Drawing.Bitmap picture = window.CaptureImage();
                    // The bank's response, flat at 0 dB, is drawn in black across the picture.
                    Assert.Contains(Enumerable.Range(0, picture.Height), y => picture.GetPixel(picture.Width / 2, y).ToArgb() == System.Drawing.Color.Black.ToArgb());
                }
            }
        }

        [Fact]
        public void LevelViewTakesItsRangesFromTheLevelSettings()
        {
            var settings = MainForm.Settings2;
            bool synchronize = settings.LevelView_SynchronizeWithLevelView;
            using (var shell = new ShellTests.Shell())
            {
                var container = shell.Container.GetContainer();
                var dock = container.Resolve<LevelsViewDock>();
                var view = dock.Controls.OfType<LevelView>().Single();
                double lower = settings.LevelViewLowerLimit, upper = settings.LevelViewUpperLimit;
                dock.Show();
                settings.LevelViewScaleAuto = false;
                Assert.Equal(new[] { (float)lower, (float)upper }, new[] { view.LeftYAxis.Minimum, view.LeftYAxis.Maximum });
                settings.LevelViewUpperLimit = upper + 7;
                Assert.Equal((float)(upper + 7), view.LeftYAxis.Maximum);
                settings.LevelViewLowerLimit = upper + 8; // above the upper limit: the range stays
                Assert.Equal((float)lower, view.LeftYAxis.Minimum);
                settings.LevelViewLowerLimit = lower;
                settings.LevelViewUpperLimit = upper;
                settings.LevelViewScaleAuto = true;
                // The container's unit selector outlives it on the shared settings; the disposed view then keeps off its handle.
                settings.LevelView_SynchronizeWithLevelView = false;
            }
            settings.LevelView_SynchronizeWithLevelView = synchronize;
        }

        private static DistributionView Distribution(float mean)
        {
            s4dti.ThemeManager.SetThemeLoader(new ThemeLoader());
            MainForm.Settings2.DistributionClassWidth = 10;
            MainForm.Settings2.MappingSettingsRelative = false;
            var raw = new EnergyHistogram(0.1f) { StartTime = 0f, StopTime = 4f, BinCount = 41, Offset = mean, Attenuation = 2.5f };
            raw.InitializeBins();
            for (int i = 0; i <= 40; i++)
                raw.Bins[i] = 100f / 41;
            var view = new DistributionView { Size = new System.Drawing.Size(600, 400) };
            view.SetDistribution(raw, null);
            return view;
        }

        [Fact]
        public void DistributionOfAHistogramWithoutEnergyIsShownAsOneClass()
        {
            using (var view = Distribution(90f))
            {
                var silent = new EnergyHistogram(0.1f) { StartTime = 0f, StopTime = 4f, BinCount = 41 };
                silent.InitializeBins();
                view.SetDistribution(silent, null);
                Assert.Single(view.GetDistribution().Bins);
            }
        }

        [Fact]
        public void DistributionSectionIsWrittenInEachReportFormat()
        {
            var report = new S4.Report.ReportWriter();
            using (var view = Distribution(91.5f))
            {
                foreach (var format in report.Formats)
                {
                    string file = Path.Combine(Path.GetTempPath(), "distribution" + format.Extension);
                    report.Create(file, format, new List<string>(), new DistributionReport(view, view.GetDistribution()), S4.Report.ReportLayout.CreateDefault(), null);
                    string text = format.Format == S4.Report.ReportFormat.Docx
                        ? new StreamReader(new System.IO.Compression.ZipArchive(File.OpenRead(file)).GetEntry("word/document.xml").Open()).ReadToEnd()
                        : File.ReadAllText(file);
                    Assert.Contains((91.5f - 2.5f).ToString("0.0") + " dB", text);
                    Assert.Contains((91.5f + 2.5f).ToString("0.0") + " dB", text);
                }
            }
        }

        [Fact]
        public void DistributionWheelChangesClassWidthAndClickTogglesAMarker()
        {
            var settings = MainForm.Settings2;
            using (var view = Distribution(0f))
            {
                view.Show();
                var chart = view.Controls.OfType<DistributionChart>().Single();
                chart.Refresh();
                Assert.Equal(1f, chart.Data.Delay);
                float bar = chart.Data.Bins[2];

                Mouse(chart, "OnMouseDown", MouseButtons.Left, 1, 0, 2f, bar / 2);
                Assert.Equal(new List<float> { 2f }, chart.LabelPositions);
                Assert.Equal(2, chart.MarkerIndex);
                Mouse(chart, "OnMouseDown", MouseButtons.Left, 1, 0, 2f, bar * 1.1f); // above the bar: no toggle
                Assert.Single(chart.LabelPositions);
                Mouse(chart, "OnMouseDown", MouseButtons.Left, 1, 0, 2f, bar / 2);
                Assert.Empty(chart.LabelPositions);

                Mouse(chart, "OnMouseWheel", MouseButtons.None, 0, -120, 2f, bar / 2);
                Assert.Equal(20, settings.DistributionClassWidth);
                Assert.Equal(2f, chart.Data.Delay);
                Assert.Equal(100f, chart.Data.Bins.Values.Sum() + chart.Data.UnderflowEnergy + chart.Data.OverflowEnergy, 2);
                Mouse(chart, "OnMouseWheel", MouseButtons.None, 0, 120, 2f, 1f);
                Mouse(chart, "OnMouseWheel", MouseButtons.None, 0, 120, 2f, 1f);
                Mouse(chart, "OnMouseWheel", MouseButtons.None, 0, 120, 2f, 1f);
                Assert.Equal(view.DistributionClassWidths.Min(), settings.DistributionClassWidth); // clamped at the narrowest
                settings.DistributionClassWidth = 10;

                System.Drawing.Bitmap exported = null;
                view.ExportPictureCallback = image => exported = image;
                chart.ContextMenuStrip.Items[0].PerformClick();
                Assert.Equal(chart.Size, exported.Size);
            }
        }

        /// <summary>
        /// The started program with the line array placed behind the definition licence check at the default height (5 m)
        /// and receivers at 40 m and 70 m: once the program's own calculation has given the view its results (ready), the
        /// check runs on the main window.
        /// </summary>
        private static void WithPlacedArray(Func<MainForm, bool> ready, Action<MainForm> check)
        {
            Exception failure = null;
            bool placed = false;
            EventHandler idle = (sender, e) =>
            {
                MainForm main = StaticState.MainWindow;
                if (main == null || !main.Visible || placed) return;
                placed = true;
                LineArrayTests.Place(main);
                SoundScene.Current.ReceiverManager.Add(new NumberedPoint(40, 0, 1.2) { Number = 1 });
                SoundScene.Current.ReceiverManager.Add(new NumberedPoint(70, 0, 1.2) { Number = 2 });
                var timer = new Timer { Interval = 200 };
                DateTime deadline = DateTime.Now.AddMinutes(3);
                timer.Tick += (tick, args) =>
                {
                    if (!ready(main) && DateTime.Now < deadline) return;
                    timer.Dispose();
                    try { check(main); } catch (Exception ex) { failure = ex; }
                    SoundScene.Current.SnapshotProject();
                    main.Close();
                };
                timer.Start();
            };
            StartupTests.RunMainWindow(idle);
            if (failure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
            Assert.True(placed);
        }

        private static T Field<T>(MainForm main, string name) => (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);

        private static Castle.Windsor.IWindsorContainer Container(MainForm main) => Field<AudioCoverage.WindsorAppContainer>(main, "_container").GetContainer();

        [Fact]
        public void LevelViewSynchronizedWithTheSideViewShowsTheLevelsFromTheArray()
        {
            WithPlacedArray(main => Field<LevelsViewDock>(main, "_levelsView").HasData(), main =>
            {
                LevelView view = Field<LevelsViewDock>(main, "_levelsView").Controls.OfType<LevelView>().Single();
                var lines = (List<List<S4.Core.Point2D>>)typeof(LevelView).GetProperty("DataPerLine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
                double nearest = lines.SelectMany(line => line).Min(point => point.X);
                // The distance axis runs as the side view's, from its left edge: the curve starts at the array, inside it.
                Assert.True(MainForm.Settings2.LevelView_SynchronizeWithLevelView);
                Assert.InRange(nearest, view.XAxis.Minimum, view.XAxis.Maximum);
            });
        }

        [Fact]
        public void DistributionDrawsItsBarsInTheColoursOfTheLegend()
        {
            WithPlacedArray(main => Field<DistributionView>(main, "_distributionView").HasData(), main =>
            {
                DistributionView view = Field<DistributionView>(main, "_distributionView");
                DistributionChart chart = view.Controls.OfType<DistributionChart>().Single();
                EnergyHistogram data = chart.Data;
                int fullest = Enumerable.Range(data.Start, data.Stop - data.Start + 1).OrderByDescending(i => data.Bins[i]).First();
                float level = fullest * data.Delay + (MainForm.Settings2.MappingSettingsRelative ? chart.ColorMapping.Offset : 0f);
                System.Drawing.Color colour = main.ColorLegend.GetTvRange().GetColor(level);
                System.Drawing.Bitmap picture = view.CaptureImageSized(600, 300);
                Assert.Contains(Enumerable.Range(0, picture.Width * picture.Height), i => picture.GetPixel(i % picture.Width, i / picture.Width).ToArgb() == colour.ToArgb());
            });
        }

        [Fact]
        public void SideViewDrawsTheLevelMapInColour()
        {
            // The side view's picture renderer, over its visuals: the level map is the image one.
            Func<MainForm, SystemImageRenderer> renderer = main => (SystemImageRenderer)Container(main).Resolve<IImageTinter>();
            Func<SystemImageRenderer, string, object> part = (picture, name) => typeof(SystemImageRenderer).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(picture);
            Func<MainForm, ImageVisual> map = main => ((ICollection<s4dtg.IChartElement>)part(renderer(main), "elements")).OfType<ImageVisual>().Single();
            WithPlacedArray(main => map(main).Images.Count > 0, main =>
            {
                SystemImageRenderer side = renderer(main);
                System.Drawing.Bitmap picture = new SystemImageRenderer((s4dtg.IGridVisualizerFactory)part(side, "visualizerFactory"), (IBoundsProvider)part(side, "boundsProvider"),
                    new List<s4dtg.IChartElement> { map(main) }).RenderSize(400, 200, System.Drawing.Color.White);
                var inside = Enumerable.Range(0, 398 * 198).Select(i => picture.GetPixel(1 + i % 398, 1 + i / 398).ToArgb()).ToList();
                Assert.Contains(inside, argb => argb != System.Drawing.Color.White.ToArgb());
                Assert.DoesNotContain(System.Drawing.Color.Black.ToArgb(), inside);
            });
        }

        [Fact]
        public void ExportedSideViewWithTheArraySelectedShowsTheLevelMap()
        {
            // With the array selected the side view shows the origin marker; the exported picture must still show the map where the map alone draws it.
            Func<MainForm, SystemImageRenderer> renderer = main => (SystemImageRenderer)Container(main).Resolve<IImageTinter>();
            Func<SystemImageRenderer, string, object> part = (picture, name) => typeof(SystemImageRenderer).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(picture);
            Func<MainForm, ICollection<s4dtg.IChartElement>> elements = main => (ICollection<s4dtg.IChartElement>)part(renderer(main), "elements");
            WithPlacedArray(main => elements(main).OfType<ImageVisual>().Single().Images.Count > 0 && elements(main).OfType<OriginAxesController>().Single().Children.Single().IsVisible, main =>
            {
                System.Drawing.Bitmap picture = renderer(main).RenderByColor(System.Drawing.Color.White);
                System.Drawing.Bitmap map = new SystemImageRenderer((s4dtg.IGridVisualizerFactory)part(renderer(main), "visualizerFactory"), (IBoundsProvider)part(renderer(main), "boundsProvider"),
                    new List<s4dtg.IChartElement> { elements(main).OfType<ImageVisual>().Single() }).RenderByColor(System.Drawing.Color.White);
                var drawn = Enumerable.Range(0, (map.Width - 2) * (map.Height - 2)).Select(i => new System.Drawing.Point(1 + i % (map.Width - 2), 1 + i / (map.Width - 2)))
                    .Where(at => map.GetPixel(at.X, at.Y).ToArgb() != System.Drawing.Color.White.ToArgb()).ToList();
                int shown = drawn.Count(at => picture.GetPixel(at.X, at.Y) == map.GetPixel(at.X, at.Y));
                Assert.NotEmpty(drawn);
                Assert.True(shown > drawn.Count / 2, shown + " of " + drawn.Count + " map pixels shown");
            });
        }

        private static Control SideViewSurface(MainForm main)
        {
            Func<Control, IEnumerable<Control>> all = null;
            all = control => new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(child => all(child)));
            return all(Field<Form>(main, "_sideView")).Single(control => control is App.Printing.Visualizer2DControl);
        }

        // The screen's side view: its drawing surface's renderer, with the viewport and the scene's nodes it paints.
        private static App.Printing.ObjectRenderer SideViewPainter(MainForm main, out ChartEditor.ITransformable viewport, out IEnumerable<ChartEditor.LayoutNode> nodes)
        {
            Control surface = SideViewSurface(main);
            var painter = (App.Printing.ObjectRenderer)typeof(App.Printing.Visualizer2DControl).GetField("painter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(surface);
            viewport = (ChartEditor.ITransformable)typeof(App.Printing.ObjectRenderer).GetField("layoutContext", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(painter);
            nodes = (IEnumerable<ChartEditor.LayoutNode>)typeof(App.Printing.ObjectRenderer).GetField("visualObjects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(painter);
            return painter;
        }

        [Fact]
        public void SideViewOnScreenDrawsTheLevelMapOverItsWholeExtent()
        {
            WithPlacedArray(main => { SideViewPainter(main, out _, out var nodes); return nodes.Any(node => node.Data is ImageVisual map && map.Images.Count > 0); }, main =>
            {
                SideViewPainter(main, out var viewport, out var nodes);
                ChartEditor.LayoutNode map = nodes.Single(node => node.Data is ImageVisual);
                var picture = new System.Drawing.Bitmap(viewport.Offset.Item1, viewport.Offset.Item2);
                using (var graphics = System.Drawing.Graphics.FromImage(picture))
                {
                    graphics.Clear(System.Drawing.Color.Magenta);
                    new App.Printing.ObjectRenderer(viewport, new[] { map }).Paint(graphics);
                }
                Func<int, int, bool> drawn = (x, y) => picture.GetPixel(x, y).ToArgb() != System.Drawing.Color.Magenta.ToArgb();
                int right = Enumerable.Range(0, picture.Width).Last(x => Enumerable.Range(0, picture.Height).Any(y => drawn(x, y)));
                int top = Enumerable.Range(0, picture.Height).First(y => Enumerable.Range(0, picture.Width).Any(x => drawn(x, y)));
                // The map's far corner, where the view puts it: the picture reaches it across and up (or the view's edge).
                s4dtg.IImageItem image = map.Data.Images.Single();
                S4.Core.Point2D corner = viewport.ApplyRule(new S4.Core.Point2D(image.Width, image.Height), map.Transform, s4dtg.Alignment2.Data);
                Assert.InRange(right + 1, Math.Min(corner.X, picture.Width) - 2, Math.Min(corner.X, picture.Width) + 2);
                Assert.InRange(top, Math.Max(corner.Y, 0) - 2, Math.Max(corner.Y, 0) + 2);
            });
        }

        [Fact]
        public void SideViewOnScreenHidesTheLevelMapAtOnceOnMappingOffAndShowsItOnMappingOn()
        {
            var shown = new List<bool>();
            WithPlacedArray(main => { SideViewPainter(main, out _, out var nodes); return nodes.Any(node => node.Data is ImageVisual map && map.Images.Count > 0 && node.IsClickable); }, main =>
            {
                var button = StaticState.MappingToolbar.MappingToolStrip.Items.OfType<ToolStripButton>().First(item => item.Name == "toolStripButtonMappingOn");
                for (int i = 0; i < 2; i++)
                {
                    button.PerformClick();
                    SideViewPainter(main, out _, out var nodes);
                    shown.Add(nodes.Single(node => node.Data is ImageVisual).IsClickable);
                }
            });
            Assert.Equal(new[] { false, true }, shown);
        }

        [Fact]
        public void SideViewsNewRangeReadByItsBitmapWorkerBeforeTheNoticeStillBringsTheNotice()
        {
            using (var shell = new ShellTests.Shell())
            {
                IViewPort range = shell.Container.GetContainer().Resolve<IViewPort>();
                var notices = new List<bool>();
                range.Changed += (sender, state) => notices.Add(state.IsEnabled);
                // The new levels' range as SideviewMappingSession.UpdateColorRange sets it, read in between by the side view's
                // bitmap worker (SideViewRenderer.DrawPoint) still drawing the last levels: the notice that repaints must come.
                range.SetSvRange(-28f, 23f);
                range.CloneSvRange();
                range.RaiseChanged(this, false, true);
                Assert.Equal(new[] { true }, notices);
                Assert.Equal(23f, range.CloneSvRange().MaxValue);
            }
        }

        [Fact]
        public void TopViewsNewRangeStillBringsItsNoticeWhenTheSideViewsRangeIsSetBeforeIt()
        {
            using (var shell = new ShellTests.Shell())
            {
                IViewPort range = shell.Container.GetContainer().Resolve<IViewPort>();
                var notices = new List<bool>();
                range.Changed += (sender, state) => notices.Add(state.IsChecked);
                range.SetTvRange(60f, 90f);
                range.SetSvRange(-28f, 23f);
                range.RaiseChanged(this, true, true);
                Assert.Equal(new[] { true }, notices);
                Assert.Equal(90f, range.CloneTvRange().MaxValue);
            }
        }

        [Fact]
        public void SideViewOnScreenShowsTheOriginMarkerWhileTheArrayIsSelected()
        {
            WithPlacedArray(main => { SideViewPainter(main, out _, out var nodes); return nodes.Any(node => node.Data is OriginAxesVisual marker && marker.IsVisible); }, main =>
            {
                SideViewPainter(main, out _, out var nodes);
                Assert.True(nodes.Single(node => node.Data is OriginAxesVisual).IsClickable);
            });
        }

        [Fact]
        public void SideViewOnScreenDrawsItsGridInThinLines()
        {
            WithPlacedArray(main => { SideViewPainter(main, out _, out var nodes); return nodes.Any(node => node.Data is TickLine); }, main =>
            {
                SideViewPainter(main, out var viewport, out var nodes);
                var picture = new System.Drawing.Bitmap(viewport.Offset.Item1, viewport.Offset.Item2);
                using (var graphics = System.Drawing.Graphics.FromImage(picture))
                {
                    graphics.Clear(System.Drawing.Color.White);
                    new App.Printing.ObjectRenderer(viewport, nodes.Where(node => node.Data is TickLine).ToList()).Paint(graphics);
                }
                // The row with the fewest drawn pixels lies between two horizontal lines: the vertical ones cross it a pixel wide.
                string row = Enumerable.Range(0, picture.Height).Select(y => string.Concat(Enumerable.Range(0, picture.Width)
                    .Select(x => picture.GetPixel(x, y).ToArgb() == System.Drawing.Color.White.ToArgb() ? '.' : '#'))).OrderBy(line => line.Count(c => c == '#')).First();
                Assert.Contains('#', row);
                Assert.Equal(1, row.Split('.').Max(run => run.Length));
            });
        }

        [Fact]
        public void LevelViewsDistanceAxisLiesUnderTheSideViewsShownSection()
        {
            WithPlacedArray(main => Field<LevelsViewDock>(main, "_levelsView").HasData(), main =>
            {
                Func<Control, Control, int> left = null;
                left = (control, window) => control == window ? 0 : control.Left + left(control.Parent, window);
                Form side = Field<Form>(main, "_sideView");
                Control canvas = SideViewSurface(main);
                Geometry.ViewBounds shown = Container(main).Resolve<IBoundsProvider>().Bounds;
                LevelsViewDock dock = Field<LevelsViewDock>(main, "_levelsView");
                LevelView view = dock.Controls.OfType<LevelView>().Single();
                // The level view's axis at the window columns of the side view's canvas edges reads the shown section's ends.
                double metersPerPixel = (view.XAxis.Maximum - view.XAxis.Minimum) / view.ChartArea.Width;
                Func<int, double> at = column => view.XAxis.Minimum + (column - left(view, dock) - view.ChartArea.Left) * metersPerPixel;
                int start = left(canvas, side);
                Assert.Equal(side.ClientSize.Width, dock.ClientSize.Width);
                Assert.InRange(at(start), shown.Min.X - metersPerPixel, shown.Min.X + metersPerPixel);
                Assert.InRange(at(start + canvas.Width), shown.Max.X - metersPerPixel, shown.Max.X + metersPerPixel);
            });
        }

        [Fact]
        public void XglcHoldsTheSystemAndOneFilterPerSpectrum()
        {
            var grid = new SignalContext(new[] { 100.0, 1000.0 });
            var flat = new TransferFunction(grid, new[] { new Complex(0.5, 0), new Complex(0.5, 0) });
            var curve = new TransferFunction(grid, new[] { new Complex(1, 0), new Complex(0, 2) });
            var exporter = (SoundMapExporter)typeof(SoundMapExporter).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)[0]
                .Invoke(new object[] { null, null, GllDataTests.ReadDefinition(""), null, null, "cfg", null, null, null });
            var data = (byte[])typeof(SoundMapExporter).GetMethod("CreateXglcData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(exporter, new object[] { new List<TransferFunction> { flat, curve } });

            var document = new S3.SystemDocument();
            document.Load(data);
            Assert.Equal("L1", document.GetValue("System"));
            var filters = document.GetValues("Filter").Select(text =>
            {
                var buffer = new s3.BufferWriter();
                buffer.SetBuffer(Convert.FromBase64String(text));
                var filter = new s3.MixerChannel();
                filter.Read(buffer);
                return filter;
            }).ToList();
            Assert.Equal(2, filters.Count);
            Assert.Equal(20 * Math.Log10(0.5), filters[0].Gain, 6);
            Assert.Equal(0, filters[0].Filters.Count);
            Assert.Equal(1, filters[1].Filters.Count);
        }

        [Fact]
        public void QFlexAndFirFilesAreWrittenOneFilePerResponseAndChannel()
        {
            var grid = new SignalContext(new[] { 100.0, 1000.0 });
            var cabinets = Enumerable.Range(1, 2).Select(n => new ChannelEntry("box" + n, "", new TransferFunction(grid, new[] { new Complex(n, -n), new Complex(0.5 * n, 0) }),
                new[] { new ChannelData(new SampleRate(48000), new[] { 1.0 / n, 0.25 }) })).ToList();
            string prefix = Path.Combine(Path.GetTempPath(), "qflex_box%Boxnumber%");

            new QFlexWriter().Write(prefix, new WriterSettings("venue", "me", "hall", "", cabinets));

            for (int n = 1; n <= 2; n++)
            {
                string[] lines = File.ReadAllLines(prefix.Replace("%Boxnumber%", n.ToString()) + ".bef");
                Assert.Contains("Box=" + n, lines);
                Assert.Contains("Name=box" + n, lines);
                Assert.Contains("Frequencies=100,1000", lines);
                Assert.Contains(FormattableString.Invariant($"Response={n};{-n},{0.5 * n};0"), lines);
                Assert.Contains(FormattableString.Invariant($"Taps={1.0 / n:R},0.25"), lines);
            }
            var filters = cabinets.SelectMany(cabinet => cabinet.Filters).ToList();
            typeof(FileExportController).GetMethod("WritePerChannel", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { Path.Combine(Path.GetTempPath(), "fir_%Channel%"), filters, new TransferWriterOne() });
            Assert.Equal(new[] { "Channel 2" }.Concat(filters[1].Coefficients.Select(tap => tap.ToString("R", System.Globalization.CultureInfo.InvariantCulture))), File.ReadAllLines(Path.Combine(Path.GetTempPath(), "fir_2.csv")));
            Assert.ThrowsAny<IOException>(() => new QFlexWriter().Write(Path.Combine(Path.GetTempPath(), "no-such-dir-q", "x"), new WriterSettings("", "", "", "", cabinets)));
        }

        [Fact]
        public void XldExportWritesTheTiltAsVerAndTheHeadingAsHor()
        {
            // An array's frame as its place tracker sets it from Angle horizontal 30 and Angle vertical -28.35: 28.35 down,
            // the heading on the export's quarter turn, no rotation.
            Assert.Equal("28.35,120,0", LoudspeakerExporter.FormatOrientation(new Geometry.HorVerRotation(30, -28.35, 0).ToFrame().RotateFrameCcw()));
        }
    }
}
