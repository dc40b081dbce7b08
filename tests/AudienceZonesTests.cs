using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Geometry;
using Licensing;
using Xunit;

namespace Tests
{
    public class AudienceZonesTests
    {
        [Fact]
        public void ZoneProfileCutsTrianglesWithTheViewPlaneInZoneCoordinates()
        {
            // A zone 2 m up, turned a quarter about Z; the view plane x = 1 cuts it along the zone's local y = -1.
            var zone = new PositionOrientation2(new Rotation(new Vector3(0, 0, 1), Math.PI / 2), new Translation(new Vector3(0, 0, 2)));
            Plane local = Geometry.TransformExtensions.ApplyForward(zone, new Plane(new Vector3(1, 0, 0), 1));
            var triangle = new CurveSegment(new S4.Core.Point3D[] { new S4.Core.Point3D(-3, -3, 0), new S4.Core.Point3D(3, -3, 0), new S4.Core.Point3D(-3, 3, 0) });
            Body cut = triangle.IntersectWithPlane(local);
            Assert.Equal(1.0, zone.Inverse(cut.Start).X, 9);
            Assert.Equal(1.0, zone.Inverse(cut.End).X, 9);
            Assert.Equal(2.0, zone.Inverse(cut.End).Z, 9);
            Assert.Equal(4.0, Math.Abs(cut.End.X - cut.Start.X), 9);

            // A plane past the triangle, or one that only touches a corner, gives no cut; an edge in the plane is the cut.
            Assert.Null(triangle.IntersectWithPlane(new Plane(new Vector3(1, 0, 0), 4)));
            Assert.Null(new Triangle(new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(1, -1, 0)).IntersectWithPlane(new Plane(new Vector3(-1, 0, 0), 0)));
            LineSegment edge = new Triangle(new Vector3(0, 0, 0), new Vector3(0, 2, 0), new Vector3(1, 0, 0)).IntersectWithPlane(new Plane(new Vector3(1, 0, 0), 0));
            Assert.Equal(2.0, edge.Length, 9);
        }

        [Fact]
        public void ZoneAnglesComeFromTheDragVector()
        {
            // Callers pass the vertical difference first: (dy, dx).
            Assert.Equal(90.0, new Angle2(2.0, 0.0).Degrees, 9);
            Assert.Equal(-135.0, new Angle2(-1.0, -1.0).Degrees, 9);
            Assert.Equal(1.5 * Math.PI, Angle2.Atan2(0.0, -3.0), 9);
        }

        private static void Drag(DraggableHandle handle, double dx, double dy, bool shift)
        {
            handle.BeginDrag(handle.X, handle.Y);
            handle.UpdateDrag(handle.X + dx, handle.Y + dy, shift, null, false);
            handle.UpdateDrag(handle.X, handle.Y, shift, null, true);
        }

        [Fact]
        public void ZoneLayoutLoadsEachShapeByItsNameAndItsHandlesMoveAndResizeIt()
        {
            // A new layout (as MainForm makes it) holds the default rectangle; the other shapes are added to it.
            var layout = new ZoneLayout();
            int changes = 0;
            layout.PropertyChanged += (s, e) => changes++;
            layout.AddZone(new TrapezoidShape(20, 5, 30, 10, 40, new Angle2(0)));
            layout.AddZone(new RightTrapezoid(20, 5, 30, 10, 40, true, new Angle2(0)));
            layout.AddZone(new ArcZone(20, 5, 30, new Angle2(0), new Angle2(90)));
            layout.AddZone(new AnnulusSector(20, 5, 30, new Angle2(0), new Angle2(90), 10));
            var rect = (RectangleShape)layout.Strokes[0];
            double x = rect.PositionX, y = rect.PositionY, width = rect.RectWidth, depth = rect.Scale;

            // Handles: [0] the pivot, [1] the body, [2] the top edge; they are fetched anew for each drag, as the view does.
            Drag(rect.GetHandles()[1], 10, 5, false);
            Assert.Equal(x + 10, rect.PositionX, 6);
            Assert.Equal(y + 5, rect.PositionY, 6);
            Drag(rect.GetHandles()[2], 3, -7, false);
            Assert.Equal(width + 7, rect.RectWidth, 6);
            Assert.Equal(depth, rect.Scale, 6);
            Assert.Equal(y + 5 - 3.5, rect.PositionY, 6);
            Assert.Equal(width + 7, rect.BuildPath().GetBounds().Height, 4);
            Assert.True(changes > 0);
            // With Shift the body keeps to the axis it mostly moved along.
            Drag(rect.GetHandles()[1], 10, 2, true);
            Assert.Equal(y + 5 - 3.5, rect.PositionY, 6);

            var store = new Persistence2.PropertyStore();
            layout.Save(store, "Zones");
            var loaded = new ZoneLayout();
            loaded.Load(store, "Zones");
            Assert.Equal(layout.Strokes.Select(z => z.GetType()), loaded.Strokes.Select(z => z.GetType()));
            for (int i = 0; i < layout.Count; i++)
            {
                Assert.Equal(layout.Strokes[i].BuildPath().GetBounds(), loaded.Strokes[i].BuildPath().GetBounds());
                Assert.Equal(layout.Strokes[i].Geometry.GetArea(0).EndDistance, loaded.Strokes[i].Geometry.GetArea(0).EndDistance, 9);
            }

            // A store without the layout leaves it as it is; a shape name nothing registered is refused.
            loaded.Load(new Persistence2.PropertyStore(), "Zones");
            Assert.Equal(layout.Count, loaded.Count);
            store.SetValue("Zones.Zone[1].Type", "Hexagon");
            Assert.Throws<KeyNotFoundException>(() => loaded.Load(store, "Zones"));
        }

        [Fact]
        public void TrapezoidDraggedNarrowKeepsTheRequestedMeanWhenAnEdgeStopsAtItsMinimum()
        {
            // Edges 10 and 40: the back-mid handle [5] stands their mean, 25, from the front-mid handle [4].
            var zone = new TrapezoidShape(20, 5, 30, 10, 40, new Angle2(0));
            DraggableHandle front = zone.GetHandles()[4], back = zone.GetHandles()[5];
            // Dragged to 5 from it: the front edge stops at 2, so the back edge takes 8 for a mean of 5.
            Drag(back, front.X - back.X, front.Y + 5 - back.Y, false);
            Assert.Equal(2, zone.FrontEdge, 6);
            Assert.Equal(8, zone.BackEdge, 6);
        }

        [Fact]
        public void ReceiverOnAnAreaFollowsItsZoneAndOnlyFreeReceiversAreSaved()
        {
            var layout = new ZoneLayout();
            var zone = layout.Strokes[0];
            var receivers = new ReceiverCollection();
            var free = new NumberedPoint(3, 4, 1.2);
            var seat = new NumberedPoint(zone.PositionX, zone.PositionY + 5, 1.2);
            receivers.Add(free);
            Assert.Equal(new RectangleF(2.5f, 3.5f, 1, 1), receivers.GetBounds());
            receivers.Add(seat);
            seat.Model = zone.Geometry.GetArea(0);
            Assert.True(seat.IsVisible);
            Assert.Same(seat, zone.Geometry.GetArea(0).Receivers.Single());

            zone.PositionX += 10;
            Assert.Equal(new PointF((float)zone.PositionX, (float)zone.PositionY + 5), seat.Position);
            Assert.Equal(new PointF(3, 4), free.Position);

            var store = new Persistence2.PropertyStore();
            receivers.Save(store, "R");
            var loaded = new ReceiverCollection();
            loaded.Load(store, "R");
            Assert.Equal(free.Position, loaded.Receivers.Single().Position);
        }

        [Fact]
        public void NoiseSpectrumIsEditedPerOctaveAndReadBackFromItsFile()
        {
            // As the project makes it: third-octave bands, reset to the broadband default.
            var spectrum = new NoiseSpectrum(s3.LogScaleFactory.Create(s3.LogScaleFactory.LogResolution.Metric));
            spectrum.CollapseToTotal();
            Assert.Equal(NoiseSpectrum.DefaultNoiseLevel, spectrum.Levels.Single().Gain, 9);
            spectrum.LevelType = Level.PerOctave;
            double octave = NoiseSpectrum.DefaultNoiseLevel - 10 * Math.Log10(spectrum.Levels.Count());
            spectrum.SetBandLevel(2, 60);
            Assert.Equal(new[] { octave, octave, 60, octave }, spectrum.Levels.Take(4).Select(l => Math.Round(l.Gain, 6)));
            spectrum.LevelType = Level.PerBand;
            Assert.Equal(60 - 10 * Math.Log10(3), spectrum.Levels.ElementAt(7).Gain, 9);

            using (var form = new NoiseLevelForm())
            {
                form.NoiseLevelModel = spectrum.Clone();
                form.Show();
                var grid = (DataGridView)form.Controls.Find("_grid", true)[0];
                int rows = grid.RowCount;
                ((RadioButton)form.Controls.Find("radioButtonBroadband", true)[0]).Checked = true;
                Assert.Equal(Level.Broadband, form.NoiseLevelModel.LevelType);
                Assert.Equal(rows - spectrum.Levels.Count() + 1, grid.RowCount);
            }

            string path = Path.GetTempFileName();
            spectrum.ExportToFile(path);
            var imported = new NoiseSpectrum(spectrum.MeasurementContext);
            imported.ImportFromFile(path);
            Assert.Equal(spectrum.Levels.ElementAt(7).Gain, imported.Levels.ElementAt(7).Gain, 2);
            // Bands below 100 Hz take the 100 Hz value.
            Assert.Equal(imported.Levels.ElementAt(6).Gain, imported.Levels.ElementAt(0).Gain, 9);

            // A band label out of place names its line and leaves the spectrum as it was.
            string[] lines = File.ReadAllLines(path);
            lines[3] = lines[3].Replace(lines[3].Substring(0, lines[3].IndexOf("Hz")), "99");
            File.WriteAllLines(path, lines);
            var failed = new NoiseSpectrum(spectrum.MeasurementContext);
            Assert.Equal(4, Assert.Throws<ErrorCodeException>(() => failed.ImportFromFile(path)).Code);
            Assert.Equal(0, failed.Levels.First().Gain);
            File.Delete(path);
        }

        [Fact]
        public void MeshOutlineClosesItsLoopsAndKeepsLooseEdgesAsLines()
        {
            // A 1 x 2 face (y and z) with no stored cycles, and one loose edge.
            var mesh = new eaba.Mesh();
            double[][] points = { new double[] { 0, 0, 0 }, new double[] { 0, -1, 0 }, new double[] { 0, -1, 2 }, new double[] { 0, 0, 2 }, new double[] { 0, 3, 3 } };
            for (int i = 0; i < points.Length; i++)
            {
                mesh.Points.Add(new eaba.ItemLayer((i + 1).ToString(), points[i][0], points[i][1], points[i][2]));
            }

            int[][] edges = { new[] { 1, 2 }, new[] { 2, 3 }, new[] { 3, 4 }, new[] { 4, 1 }, new[] { 4, 5 } };
            foreach (int[] edge in edges)
            {
                mesh.Edges.Add(new eaba.Edge(edge[0] + "-" + edge[1], edge[0], edge[1]));
            }

            var paths = MeshPathBuilder.BuildOutlinePaths(mesh);
            Assert.Equal(2, paths.Count);
            Assert.Equal(4, paths[0].PointCount);
            Assert.Equal(new RectangleF(0, 0, 1, 2), paths[0].GetBounds());
            Assert.Equal(new PointF[] { new PointF(0, 2), new PointF(-3, 3) }, paths[1].PathPoints);
        }

        [Fact]
        public void LayoutBitmapIsScaledAndPlacedInItsDialogAndSavedWithTheZone()
        {
            string path = Path.GetTempFileName();
            using (var image = new Bitmap(201, 101))
            {
                image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }

            var zone = new RectangleShape();
            Assert.True(zone.Overlay.LoadFromFile(path));
            Assert.False(new ImageOverlay().LoadFromFile(Path.GetTempFileName()));
            using (var form = new EditLayoutBitmapForm("X", "Y", RectangleF.Empty, ActiveRendererProvider.GetRenderer()))
            {
                form.Overlay = zone.Overlay;
                form.Show();
                var length = (NumericUpDown)form.Controls.Find("numericUpDownLineLength", true)[0];
                decimal pixels = length.Value;
                length.Value = pixels / 4;
                ((NumericUpDown)form.Controls.Find("numericUpDownXOffset", true)[0]).Value = 7;
            }

            var covered = zone.Overlay.CoveredArea;
            Assert.Equal(201 / 4f, covered.Width, 3);
            Assert.Equal(7f, covered.X, 3);
            var store = new Persistence2.PropertyStore();
            zone.WriteState(store, "Zone");
            var loaded = new RectangleShape();
            loaded.ReadState(store, "Zone");
            Assert.Equal(covered, loaded.Overlay.CoveredArea);
            File.Delete(path);
        }

        [Fact]
        public void AreaTargetInfoStartsAtZeroDbAndKeepsItsLevelsInTheStore()
        {
            Signals.SignalTypes.Register();
            var target = new ReceiverAreaTargetInfo("Zone - Area");
            Assert.Equal(0d, target.RelativeTargetLevel.Level);
            var changed = new List<string>();
            target.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            target.RelativeTargetLevel = new Signals.DecibelLevel(-3);
            target.RelativeTargetLevel = new Signals.DecibelLevel(-3);
            target.AreaType = AreaType.Excluded;
            Assert.Equal(new[] { "RelativeTargetLevel", "AreaType" }, changed);

            var store = new s4lo.BinaryStore();
            target.Save(store, "T", new s4lo.SaveState());
            var loaded = new ReceiverAreaTargetInfo("other");
            loaded.Load(store, "T", new s4lo.LoadState());
            Assert.Equal(target.Name, loaded.Name);
            Assert.Equal(target.RelativeTargetLevel.Level, loaded.RelativeTargetLevel.Level);
            Assert.Equal(AreaType.Excluded, loaded.AreaType);
        }

        [Fact]
        public void PluginAudienceAreasFollowTheZonesOfTheScene()
        {
            using (var shell = new ShellTests.Shell())
            {
                SoundScene scene = shell.Scene;
                var provider = shell.Container.GetContainer().Resolve<IAudienceAreasProvider>();
                AudienceZone zone = scene.AudienceZones.Single();
                IShapeModel area = zone.Geometry.GetArea(0);
                Assert.False(provider.CreateAudienceAreas().GetCurrentConfiguration().Areas.Single().IsActive);

                scene.AudienceAreas = new List<IShapeModel> { area };
                zone.PositionX += 10;
                zone.Orientation = new Angle2(90);
                var config = provider.CreateAudienceAreas().GetCurrentConfiguration();
                var mapped = config.Groups.Single().Areas.Single();
                Assert.Same(mapped, config.Areas.Single());
                Assert.True(mapped.IsActive);
                var corners = mapped.Triangles.SelectMany(t => new[] { t.A, t.B, t.C }).ToList();
                RectangleF outline = zone.BuildPath().GetBounds();
                Assert.Equal(outline.Left, corners.Min(c => c.X), 3);
                Assert.Equal(outline.Right, corners.Max(c => c.X), 3);
                Assert.Equal(outline.Top, corners.Min(c => c.Y), 3);
                Assert.Equal(outline.Bottom, corners.Max(c => c.Y), 3);
                Assert.All(corners, c => Assert.Equal(mapped.EarHeight, c.Z, 9));
            }
        }

        [Fact]
        public void InsertReceiverToolPutsAReceiverOnTheAreaUnderTheClickOrFreeBesideIt()
        {
            // The tool as the insert-receiver state makes it.
            using (var shell = new ShellTests.Shell())
            {
                SoundScene scene = shell.Scene;
                var container = shell.Container.GetContainer();
                var tool = (InsertReceiverTool)container.Resolve<IEventSource2>().CreateMode((IExecutableNode)container.Resolve<IModelSource>().GetModel(), container.Resolve<s4dtd.IVisualCollection>().Context);
                int commits = 0;
                tool.Committed += () => commits++;
                var plane = container.Resolve<IPositionable>().Location;
                var click = tool.EditModes.First().Id;
                IShapeModel area = scene.AudienceZones.Single().Geometry.GetArea(0);

                var onArea = new S4.Core.Point2D(5, 7);
                tool.OnPressed(click, onArea);
                var beside = new S4.Core.Point2D(500, 7);
                tool.OnPressed(click, beside);
                tool.OnPressed(tool.EditModes.ElementAt(1).Id, onArea);
                Assert.Equal(3, commits);
                Assert.Equal(2, scene.Receivers.Count);
                NumberedPoint seat = scene.Receivers[0], free = scene.Receivers[1];
                Assert.Same(area, seat.Model);
                Assert.Equal(plane.ToWorldPoint(onArea).X, seat.OriginX, 4);
                Assert.Null(free.Model);
                Assert.Equal(plane.ToWorldPoint(beside).X, free.OriginX, 4);
                Assert.Equal(plane.ToWorldPoint(beside).Z, free.Z, 4);
                Assert.Equal(new[] { 1, 2 }, scene.Receivers.Select(r => r.Number));
            }
        }

        [Fact]
        public void TypedHeightDetachesAReceiverFromItsAreaAndIsKept()
        {
            using (var shell = new ShellTests.Shell())
            using (var panel = new ReceiverControl(shell.Scene))
            {
                SoundScene scene = shell.Scene;
                AudienceZone zone = scene.AudienceZones.Single();
                var seat = new NumberedPoint(zone.PositionX, zone.PositionY + 5, 1.2);
                scene.Receivers.Add(seat);
                seat.Model = zone.Geometry.GetArea(0);
                scene.SetSelected(this, seat);
                const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
                var box = (TextBox)typeof(ReceiverControl).GetField("textBoxZ", hidden).GetValue(panel);
                box.Text = "3.5";
                typeof(ReceiverControl).GetMethod("OnTextBoxLeave", hidden).Invoke(panel, new object[] { box, EventArgs.Empty });

                Assert.Equal(3.5, seat.Z, 9);
                Assert.Null(seat.Model);
                Assert.Equal("3.50", box.Text);
                Assert.False(((CheckBox)typeof(ReceiverControl).GetField("checkBoxAnchored", hidden).GetValue(panel)).Checked);
                Assert.True(seat.IsVisible);
                Assert.DoesNotContain(null, seat.GetHandles());
            }
        }

        /// <summary>Draws an area with the side view's insert tool, from the press to the release.</summary>
        private static Action<double, double, double, double> AreaDrawer(SoundScene scene)
        {
            var tool = (ProfileFlowBase)new ViewFactory(new SegmentBuilder(scene.AudienceZoneManager), new ViewBoundsMirror(new EditableViewport()),
                new WrappingConstraint(new GridSpacingSettings(), new GridSettingsNotifier(), new ChartScale()), new ViewModeSettings()).CreateView(new NodeFromLink(scene.AudienceZones.Single()));
            var id = new S4.Core.ObjectId();
            return (x1, y1, x2, y2) =>
            {
                tool.OnDragStarted(id, new S4.Core.Point2D(x1, y1));
                tool.OnDragEnded(id, new S4.Core.Point2D(x2, y2));
            };
        }

        [Fact]
        public void AreasIntersectInTheProjectMessagesOnlyWhereTheirSideViewLinesCrossAlsoAfterAnUndoReadsTheProjectBack()
        {
            using (var shell = new ShellTests.Shell())
            {
                SoundScene scene = shell.Scene;
                IDisposableSource messages = shell.Container.GetContainer().Resolve<IBuilderC>().CreateProjectMessages();
                Action<double, double, double, double> draw = AreaDrawer(scene);

                // A balcony 6-10 m above the floor area, over the same distances.
                draw(20, 6, 40, 10);
                Assert.Empty(messages.Items);
                // A line from above the balcony's start to below its end crosses it.
                draw(20, 12, 40, 4);
                Assert.Single(messages.Items);
                shell.History.Stop();
                // An unrelated edit, undone: the project with the two crossing areas is read back and they still cross.
                scene.Temperature += 4;
                shell.History.Stop();
                shell.History.Undo();

                Assert.Equal(3, scene.AudienceZones.Single().Geometry.Areas.Count());
                Assert.Single(messages.Items);
            }
        }

        /// <summary>
        /// The side view's tools on the started program: two areas drawn with "Insert audience area" (a press and a
        /// drag each) and two receivers set with "Insert receiver" leave the zone with three areas and two receivers.
        /// </summary>
        [Fact]
        public void InsertingAreasAndReceiversInTheStartedProgramKeepsItRunning()
        {
            SoundScene scene = null;
            Exception failure = null;
            bool running = false;
            EventHandler insert = (sender, e) =>
            {
                MainForm main = StaticState.MainWindow;
                if (main == null || !main.Visible || scene != null) return;
                scene = SoundScene.Current;
                try
                {
                    Control side = Controls(main).Single(control => control.Name == "SideView");
                    Control view = Controls(side).OfType<App.Printing.Visualizer2DControl>().Single();
                    Func<string, ToolStripItem> tool = text => Controls(side).OfType<ToolStrip>().SelectMany(strip => strip.Items.Cast<ToolStripItem>()).Single(item => item.Text == text);
                    Action<string, double, double> mouse = (name, x, y) => typeof(Control).GetMethod("OnMouse" + name, BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)(view.Width * x), (int)(view.Height * y), 0) });
                    for (int i = 0; i < 2; i++)
                    {
                        tool("Insert audience area").PerformClick();
                        mouse("Move", 0.3 + 0.3 * i, 0.55);
                        mouse("Down", 0.3 + 0.3 * i, 0.55);
                        mouse("Move", 0.4 + 0.3 * i, 0.5);
                        mouse("Move", 0.5 + 0.3 * i, 0.45);
                        mouse("Up", 0.5 + 0.3 * i, 0.45);
                    }
                    for (int i = 0; i < 2; i++)
                    {
                        tool("Insert receiver").PerformClick();
                        mouse("Move", 0.4 + 0.3 * i, 0.5);
                        mouse("Down", 0.4 + 0.3 * i, 0.5);
                        mouse("Up", 0.4 + 0.3 * i, 0.5);
                    }
                    running = main.Visible;
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                scene.SnapshotProject();
                main.Close();
            };

            StartupTests.RunMainWindow(insert);

            Assert.Null(failure);
            Assert.True(running);
            Assert.Equal(3, scene.AudienceZones.Single().Geometry.Areas.Count());
            Assert.Equal(2, scene.Receivers.Count);
        }

        internal static IEnumerable<Control> Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(control => new[] { control }.Concat(Controls(control)));
        }

        [Fact]
        public void AreaLevelLinesStepAlongTheAreaProfileAndFollowItsDepth()
        {
            using (var shell = new ShellTests.Shell())
            {
                SoundScene scene = shell.Scene;
                var container = shell.Container.GetContainer();
                IEditableItem area = container.Resolve<IObservableSeries<IGroupNode2>>(ComponentKeys.GenericConfigKey).Items.Single().Members.Single();
                var lines = container.Resolve<IStatusFactory>().CreateLines(area);
                double step = BRASATRA.Focus.Properties.Settings.Default.HighestLevelInterval;
                AudienceZone zone = scene.AudienceZones.Single();
                RectangleF outline = zone.BuildPath().GetBounds();
                var samples = lines.Lines.ToList();
                Assert.Equal(outline.Left, samples[0].Position.X, 4);
                Assert.Equal(outline.Left + 9 * step, samples[9].Position.X, 4);
                Assert.Equal(outline.Right, samples.Last().Position.X, 4);
                Assert.All(samples, p => Assert.Equal(area.Length, p.Position.Z, 4));
                // Every third line is a major one, every ninth a main one.
                Assert.Equal(new[] { true, false, false, true }, samples.Take(4).Select(p => p.Resolution.HasFlag(ViewFlags2.OptionD)));
                Assert.True(samples[9].Resolution.HasFlag(ViewFlags2.OptionC) && !samples[3].Resolution.HasFlag(ViewFlags2.OptionC));

                zone.Scale /= 2;
                Assert.Equal(zone.BuildPath().GetBounds().Right, lines.Lines.Last().Position.X, 4);
                Assert.True(lines.Lines.Count() < samples.Count);
            }
        }
    }
}
