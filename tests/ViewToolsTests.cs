using System;
using System.Collections.Generic;
using System.Linq;
using Licensing;
using S4.Core;
using s4dtd;
using s4dtg;
using Xunit;

namespace Tests
{
    /// <summary>The top and side views' editing tools, driven through the engine's tool tree (VisualCollection) as the views drive them.</summary>
    public class ViewToolsTests
    {
        private sealed class Zones : IObservableSeries<IGroupNode2>
        {
            public readonly List<IGroupNode2> List = new List<IGroupNode2>();
            public IEnumerable<IGroupNode2> Items => List;
            public event Action<IEnumerable<IGroupNode2>> ItemsAdded, ItemsRemoved;
            public PlaybackState2 Summary => PlaybackState2.Stopped;
            public void Refresh() { }
        }

        /// <summary>Records the zone assignments the move tool asks for (the program's LabelEditor writes them into the document).</summary>
        private sealed class Assignments : IRelationManager
        {
            public readonly List<IEditableItem> Areas = new List<IEditableItem>();
            public void ClearLabel(IExecutableNode node) => Areas.Add(null);
            public void SetLabel(IExecutableNode node, IEditableItem label) => Areas.Add(label);
        }

        private static void Drag(PointerInfo input, Point2D from, params Point2D[] to)
        {
            // The screen position is given in the engine's default scale of one pixel a unit.
            input.OnMoved(from, from);
            input.OnPressed(EventClickMouseButton.Left);
            foreach (var point in to)
            {
                input.OnMoved(point, point);
            }
            input.OnReleased(EventClickMouseButton.Left);
        }

        [Fact]
        public void DraggingAReceiverMovesItAndAssignsItToTheZoneItIsDroppedIn()
        {
            var zone = new NodeFromLink(new RectangleShape(10, 0, 20, 10, new Geometry.Angle2(0d)));
            var zones = new Zones();
            zones.List.Add(zone);
            var receiver = new NumberedPoint(2, 3, 1.2);
            var assignments = new Assignments();
            var tools = new VisualCollection();
            var factory = new CalculatorFactory(new ViewBoundsMirror(new EditableViewport()), new ProjectionPlane(), new Dimensions(), assignments, new RayHitFinder(), zones, new ObservableValue(), new ViewModeSettings());
            tools.AddNodes(new[] { factory.CreateCalculator(new ObjectViewModel(receiver), tools.Context) });
            // Points in the zone's own frame: the middle of its first area, and a point past its far end.
            var inside = zone.Body.Inverse(new Point3D(10, 0, 0));
            var outside = zone.Body.Inverse(new Point3D(30, 0, 0));

            Drag(tools, new Point2D(2, 3), new Point2D(outside.X, outside.Y), new Point2D(inside.X, inside.Y));

            Assert.Equal(inside.X, receiver.OriginX, 9);
            Assert.Equal(inside.Y, receiver.OriginY, 9);
            // The height stays; it is the receiver's Z, not its Y.
            Assert.Equal(1.2, receiver.Height, 9);
            Assert.Equal(new[] { null, zone.Members.First() }, assignments.Areas);
        }

        [Fact]
        public void DraggingALineArrayMovesItsPositionWithThePointer()
        {
            using (var shell = new ShellTests.Shell())
            {
                var array = new LineArrayTests.Array(LineArrayTests.View(LineArrayTests.Definition));
                var document = (IPanelModel)new EstimatorFactory(null).Resolve(array);
                var tools = new VisualCollection();
                tools.AddNodes(new IGridNode[] { (IGridNode)shell.Container.GetContainer().Resolve<IRouteFactory>().Create(document) });
                // The view's projection maps the pointer's plane to the scene.
                var plane = shell.Container.GetContainer().Resolve<IPositionable>().Location;
                var start = plane.ProjectToPlane(document.Layout.Position.Origin);

                Drag(tools, start, new Point2D(start.X + 1, start.Y + 2), new Point2D(start.X + 3, start.Y - 1));

                // The array's end point, which the project keeps, follows the pointer.
                var moved = plane.ProjectToPlane(new Point3D(array.End.X, array.End.Y, array.End.Z));
                Assert.Equal(new[] { start.X + 3, start.Y - 1 }, new[] { moved.X, moved.Y }.Select(v => Math.Round(v, 9)));
                // Across the pointer's plane it stays where it was placed.
                Assert.Equal(0, array.End.Y);
                ((IDisposable)document).Dispose();
            }
        }

        [Fact]
        public void TopViewDrawsAReceiverWhereItStands()
        {
            // The themes load as Startup loads them.
            s4dti.ThemeManager.SetThemeLoader(new ThemeLoader());
            var session = new App.Printing.SessionFactory().CreateSession();
            using (var view = (System.Windows.Forms.Control)session.GetViewModel())
            using (var bitmap = new System.Drawing.Bitmap(200, 200))
            {
                view.Size = bitmap.Size;
                session.Grid.Set(new Point2D(0, 0), new Point2D(20, 20));
                // Numbered from one, as the insert tool (LabelAdder) numbers them.
                var receiver = new NumberedPoint(5, 15, 1.2) { Number = 1 };
                var visual = new ReceiverVisualFactory(new ObservableValue(), new ObservableValue(), new ProjectionPlane(), s4dti.ThemeManager.CurrentTheme, new Dimensions()).CreateVisu(new ObjectViewModel(receiver));
                session.ReplaceNodes(new IChartElement[] { visual });
                view.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 200, 200));

                // Ten pixels a metre, y upward: the marker stands on pixel (50, 50), centred across.
                var background = bitmap.GetPixel(199, 199);
                var marked = (from x in Enumerable.Range(0, 200) from y in Enumerable.Range(0, 200) where bitmap.GetPixel(x, y) != background select new { x, y }).ToList();
                Assert.NotEmpty(marked);
                Assert.InRange((marked.Min(p => p.x) + marked.Max(p => p.x)) / 2.0, 48, 52);
                Assert.All(marked, p => Assert.InRange(Math.Abs(p.y - 50), 0, 15));
            }
        }

        /// <summary>Starts the program and hands the idle handler its top view once the main window shows; the handler closes it.</summary>
        private static void WithTopView(Action<MainForm, TopViewDock> look)
        {
            bool done = false;
            StartupTests.RunMainWindow((sender, e) =>
            {
                MainForm main = StaticState.MainWindow;
                if (main == null || !main.Visible || done) return;
                done = true;
                try { look(main, StaticState.ResultsPanel); }
                finally { SoundScene.Current.SnapshotProject(); main.Close(); }
            });
            Assert.True(done);
        }

        /// <summary>The top view's canvas painted as a paint message paints it (DrawToBitmap of a shown window is blank under Mono).</summary>
        private static System.Drawing.Bitmap Paint(TopViewDock top)
        {
            const System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var canvas = (System.Windows.Forms.Control)typeof(TopViewDock).GetField("canvas", hidden).GetValue(top);
            var image = new System.Drawing.Bitmap(canvas.Width, canvas.Height);
            using (var graphics = System.Drawing.Graphics.FromImage(image))
                typeof(System.Windows.Forms.Control).GetMethod("OnPaint", hidden).Invoke(canvas, new object[] { new System.Windows.Forms.PaintEventArgs(graphics, canvas.ClientRectangle) });
            return image;
        }

        [Fact]
        public void TopViewOfANewProjectDrawsItsZoneFittedInTheView()
        {
            System.Drawing.Color inside = default(System.Drawing.Color), outside = inside;
            WithTopView((main, top) =>
            {
                using (var image = Paint(top))
                {
                    // Zoom to fit leaves a tenth of the zone as margin, so the middle is in the zone and a corner is not.
                    inside = image.GetPixel(image.Width / 2, image.Height / 2);
                    outside = image.GetPixel(2, 2);
                }
            });
            Assert.NotEqual(outside.ToArgb(), inside.ToArgb());
            Assert.True(inside.B > inside.R, inside.ToString());
        }

        [Fact]
        public void DraggingTheZoneInTheTopViewMovesItWithThePointer()
        {
            double[] moved = null;
            WithTopView((main, top) =>
            {
                const System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                var canvas = (System.Windows.Forms.Control)typeof(TopViewDock).GetField("canvas", hidden).GetValue(top);
                var zone = SoundScene.Current.AudienceZones[0];
                double x = zone.OriginX, y = zone.OriginY;
                // From the middle of the view a tenth of its width right and down, as the mouse sends it.
                int cx = canvas.Width / 2, cy = canvas.Height / 2, step = canvas.Width / 10;
                foreach (var (name, px, py) in new[] { ("OnMouseDown", cx, cy), ("OnMouseMove", cx + step, cy + step), ("OnMouseUp", cx + step, cy + step) })
                    typeof(System.Windows.Forms.Control).GetMethod(name, hidden).Invoke(canvas, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, px, py, 0) });
                var shown = ((IValueLink)typeof(TopViewDock).GetField("presenter", hidden).GetValue(top)).TopView.Viewport;
                moved = new[] { (zone.OriginX - x) / shown.Width * canvas.Width, (y - zone.OriginY) / shown.Height * canvas.Height, step };
            });
            Assert.Equal(moved[2], moved[0], 1);
            Assert.Equal(moved[2], moved[1], 1);
        }

        [Fact]
        public void DraggingAReceiverInTheTopViewIsOneUndoStepShownInItsPanel()
        {
            var shown = new List<object>();
            WithTopView((main, top) =>
            {
                const System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                var canvas = (System.Windows.Forms.Control)typeof(TopViewDock).GetField("canvas", hidden).GetValue(top);
                int cx = canvas.Width / 2, cy = canvas.Height / 2, step = canvas.Width / 10;
                var at = (Point2D)typeof(TopViewDock).GetMethod("ToModel", hidden).Invoke(top, new object[] { new System.Drawing.Point(cx, cy) });
                // Inserted free in the middle of the view, as the insert tool does: an undo step of its own.
                new LabelAdder(SoundScene.Current).AddShape(new Point3D(at.X, at.Y, 1.2), new Point2D(0, 0), null);
                foreach (var (name, px, py) in new[] { ("OnMouseDown", cx, cy), ("OnMouseMove", cx + step, cy + step), ("OnMouseUp", cx + step, cy + step) })
                    typeof(System.Windows.Forms.Control).GetMethod(name, hidden).Invoke(canvas, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, px, py, 0) });
                var panel = (ObjectPropertiesDock)typeof(MainForm).GetField("_objectProperties", hidden).GetValue(main);
                var box = (System.Windows.Forms.TextBox)typeof(ReceiverControl).GetField("textBoxX", hidden).GetValue(panel.ControlReceiver);
                double dragged = SoundScene.Current.Receivers.Single().OriginX;
                shown.Add(box.Text == dragged.ToString("0.00"));
                typeof(MainForm).GetMethod("OnUndoClicked", hidden).Invoke(main, new object[] { null, null });
                shown.Add(Math.Round(SoundScene.Current.Receivers.Single().OriginX - at.X, 9));
                shown.Add(box.Text == at.X.ToString("0.00"));
                typeof(MainForm).GetMethod("OnRedoClicked", hidden).Invoke(main, new object[] { null, null });
                shown.Add(Math.Round(SoundScene.Current.Receivers.Single().OriginX - dragged, 9));
            });
            Assert.Equal(new object[] { true, 0d, true, 0d }, shown);
        }

        [Fact]
        public void MappingOnShowsTheLevelMapOfTheZoneAndMappingOffHidesIt()
        {
            var middles = new List<System.Drawing.Color>();
            WithTopView((main, top) =>
            {
                // A level map as the render worker hands it on: one red bitmap over the zone's first area.
                var area = (AreaComparer)SoundScene.Current.AudienceZones[0].Geometry.Areas.First();
                area.Bounds = new System.Drawing.RectangleF((float)Math.Min(area.Angle2, area.Stroke) - 1, (float)Math.Min(area.Opacity, area.Tilt) - 1, 100, 100);
                var map = new BitmapCache();
                var red = new System.Drawing.Bitmap(4, 4);
                using (var g = System.Drawing.Graphics.FromImage(red)) g.Clear(System.Drawing.Color.Red);
                map.Bitmaps.Add(area, red);
                var changed = (ContextChangedHandler)typeof(BitmapRenderWorker).GetField("Changed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(SoundScene.Current.RenderWorker);
                changed(SoundScene.Current.RenderWorker, map);
                var button = StaticState.MappingToolbar.MappingToolStrip.Items.OfType<System.Windows.Forms.ToolStripButton>().First(item => item.Name == "toolStripButtonMappingOn");
                if (!button.Checked) button.PerformClick();
                for (int i = 0; i < 2; i++)
                {
                    using (var image = Paint(top)) middles.Add(image.GetPixel(image.Width / 2, image.Height / 2));
                    button.PerformClick();
                }
            });
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), middles[0].ToArgb());
            Assert.NotEqual(System.Drawing.Color.Red.ToArgb(), middles[1].ToArgb());
        }

        [Fact]
        public void SideViewImageButtonRunsItsDialogFromTheGuiFactoryAndKeepsThePlacement()
        {
            // The side view's layout image: 200 by 100 pixels, 10 m high, half opaque, pixel (20, 10) at (3, 4) m.
            var layout = new OverlayLayer();
            layout.Draw(new System.Drawing.Bitmap(200, 100), 0.5, 10, new Point2D(3, 4), new Point2D(20, 10), new Point2D(120, 10));
            IRunHandle run = new MappingCalculationFactory(ServiceLocator.GetContainer(), new TopViewHost().Channel).CreateMappingCalculation(layout);
            bool completed = false;
            run.Completed += () => completed = true;
            layout.Draw(null, 0, 0, default(Point2D), default(Point2D), default(Point2D));
            EventHandler ok = (sender, e) =>
            {
                foreach (var form in System.Windows.Forms.Application.OpenForms.OfType<EditLayoutBitmapForm>().ToList()) form.DialogResult = System.Windows.Forms.DialogResult.OK;
            };
            System.Windows.Forms.Application.Idle += ok;
            try { run.Start(); }
            finally { System.Windows.Forms.Application.Idle -= ok; }

            Assert.True(completed);
            Assert.Equal(new[] { 200d, 100d, 0.5, 10, 3, 4, 20, 10, 120, 10 }, new[] { layout.Image.Width, layout.Image.Height, layout.Width, layout.Height,
                layout.Foreground.X, layout.Foreground.Y, layout.Background.X, layout.Background.Y, layout.Border.X, layout.Border.Y }.Select(v => Math.Round(v, 6)));
        }

        [Fact]
        public void SideViewZoomsAboutItsCentrePansWithTheDragAndFitsBack()
        {
            var projection = new ProjectionHost();
            var ratio = new WidthPerHeightScale();
            var fitted = new SideViewFitter(projection, ratio);
            var view = new EditableViewport();
            var controller = new ModelViewportController(fitted, view);
            var tools = new VisualCollection();
            tools.AddNodes(new IGridNode[] { new ZoomEditMode(new Dimensions(), controller, new ViewModeSettings()) });

            // The fit keeps the projection's width and gives the view the screen's width per height.
            var min = projection.Position.Min;
            var width = projection.Position.Max.X - min.X;
            Assert.Equal(min.Y + width / ratio.Scale, fitted.FittedBounds.Max.Y, 9);
            Assert.Equal(fitted.FittedBounds.Max.X, view.Bounds.Max.X, 9);

            controller.ZoomIn();
            var step = Math.Pow(2, 0.25);
            var centre = 0.5 * (min.X + fitted.FittedBounds.Max.X);
            Assert.Equal(centre - (centre - min.X) / step, view.Bounds.Min.X, 9);
            var zoomedMin = view.Bounds.Min;

            // The view follows the pointer: dragging right and up moves the visible area left and down.
            Drag(tools, new Point2D(5, 5), new Point2D(5.5, 5.25));
            Assert.Equal(zoomedMin.X - 0.5, view.Bounds.Min.X, 9);
            Assert.Equal(zoomedMin.Y - 0.25, view.Bounds.Min.Y, 9);

            // Zooming in stops at 32 times; zooming out past the fitted area, or a reset, fits it again.
            for (var i = 0; i < 40; i++)
            {
                controller.ZoomIn();
            }
            Assert.InRange((fitted.FittedBounds.Max.X - fitted.FittedBounds.Min.X) / (view.Bounds.Max.X - view.Bounds.Min.X), 32, 32 * step);
            controller.Reset();
            Assert.Equal(fitted.FittedBounds.Min.X, view.Bounds.Min.X, 9);
            Assert.Equal(fitted.FittedBounds.Max.Y, view.Bounds.Max.Y, 9);
        }

        [Fact]
        public void HandleDragAddsAnAreaFromThePressToTheRelease()
        {
            var layout = new ZoneLayout();
            var shape = new RectangleShape(10, 0, 20, 10, new Geometry.Angle2(0d));
            layout.AddZone(shape);
            var zone = new NodeFromLink(shape);
            var before = zone.Members.ToList();
            var tool = (ProfileFlowBase)new ViewFactory(new SegmentBuilder(layout), new ViewBoundsMirror(new EditableViewport()),
                new WrappingConstraint(new GridSpacingSettings(), new GridSettingsNotifier(), new ChartScale()), new ViewModeSettings()).CreateView(zone);
            var id = new ObjectId();

            tool.OnDragStarted(id, new Point2D(2.3, -1.4));
            tool.OnDragged(id, new Point2D(5.4, 2.2));
            tool.OnDragEnded(id, new Point2D(6.4, 3.3));

            var added = zone.Members.Except(before).Single();
            Assert.Equal(new[] { 2.3, -1.4, 6.4, 3.3 }, new[] { added.StartPoint.X, added.StartPoint.Y, added.EndPoint.X, added.EndPoint.Y }.Select(v => Math.Round(v, 9)));
            Assert.Equal(before.Count + 1, shape.Geometry.AreaCount);
            // Another press-and-drag before the release is refused.
            tool.OnDragStarted(id, new Point2D(1, 1));
            Assert.Throws<Exception>(() => tool.OnDragStarted(id, new Point2D(1, 1)));
        }

        private const System.Reflection.BindingFlags Hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

        /// <summary>The top view's canvas, and a mouse event sent to it at a model point as the mouse sends it.</summary>
        private static System.Windows.Forms.Control Canvas(TopViewDock top) => (System.Windows.Forms.Control)typeof(TopViewDock).GetField("canvas", Hidden).GetValue(top);

        private static void Mouse(TopViewDock top, string name, double x, double y)
        {
            var shown = ((IValueLink)typeof(TopViewDock).GetField("presenter", Hidden).GetValue(top)).TopView.Viewport;
            var canvas = Canvas(top);
            int px = (int)Math.Round((x - shown.Min.X) / shown.Width * canvas.Width), py = (int)Math.Round((shown.Max.Y - y) / shown.Height * canvas.Height);
            typeof(System.Windows.Forms.Control).GetMethod("OnMouse" + name, Hidden).Invoke(canvas, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, px, py, 0) });
        }

        [Fact]
        public void ClickingEachOfTwoArraysInTheTopViewSelectsItAndADragMovesIt()
        {
            var selected = new List<bool>();
            double moved = 0;
            WithTopView((main, top) =>
            {
                ((IChannelSource)typeof(TopViewDock).GetField("visibleArea", Hidden).GetValue(top)).Channel.Bounds.Set(new Point2D(-10, -10), new Point2D(10, 10));
                LinearArray first = LineArrayTests.Place(main), second = LineArrayTests.Place(main);
                Action<LinearArray> click = array => { Mouse(top, "Down", array.End.X + 0.2, array.End.Y); Mouse(top, "Up", array.End.X + 0.2, array.End.Y); selected.Add(SoundScene.Current.Selected == array); };
                // Both stand at the origin until the second one is moved as its position panel moves it: each is then hit where it stands.
                click(second);
                second.End.Y = 3;
                second.OnProjectChanged(main, Option.PositionChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                click(first);
                click(second);
                Mouse(top, "Down", 0.2, 0);
                Mouse(top, "Move", 2.2, 0);
                Mouse(top, "Up", 2.2, 0);
                moved = first.End.X;
            });
            Assert.Equal(new[] { true, true, true }, selected);
            Assert.Equal(2, moved, 1);
        }

        [Fact]
        public void ClickingTheUnselectedOfTwoArraysInTheSideViewSelectsIt()
        {
            bool selected = false;
            WithTopView((main, top) =>
            {
                // Drawn only with its boxes' outlines (Mesh); the second, placed last, is selected and the side view's plane runs through it.
                string definition = LineArrayTests.Definition + "Mesh=top;0 0 0,0.5 0 0,0.5 0 -0.4,0 0 -0.4;1 2,2 3,3 4,4 1\n";
                LinearArray first = LineArrayTests.Place(main, definition), second = LineArrayTests.Place(main, definition);
                first.End.X = 8;
                first.OnProjectChanged(main, Option.PositionChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                var side = AudienceZonesTests.Controls(AudienceZonesTests.Controls(main).Single(control => control.Name == "SideView")).OfType<App.Printing.Visualizer2DControl>().Single();
                var view = ((CalculationContext)typeof(MainForm).GetField("_context", Hidden).GetValue(main)).GridVisualizerFactory;
                view.Grid.Set(new Point2D(-2, 0), new Point2D(12, 10));
                var at = ((AudioCoverage.WindsorAppContainer)typeof(MainForm).GetField("_container", Hidden).GetValue(main)).GetContainer().Resolve<IPositionable>().Location.ProjectToPlane(new Point3D(first.End.X, first.End.Y, first.End.Z - 0.2));
                var shown = view.Viewport;
                int px = (int)Math.Round((at.X - shown.Min.X) / shown.Width * side.Width), py = (int)Math.Round((shown.Max.Y - at.Y) / shown.Height * side.Height);
                foreach (string name in new[] { "Down", "Up" })
                    typeof(System.Windows.Forms.Control).GetMethod("OnMouse" + name, Hidden).Invoke(side, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, px, py, 0) });
                selected = SoundScene.Current.Selected == first;
            });
            Assert.True(selected);
        }

        [Fact]
        public void AReceiverInsertedIsDrawnInTheTopViewAtOnce()
        {
            int repaints = -1;
            WithTopView((main, top) =>
            {
                repaints = 0;
                Canvas(top).Invalidated += (sender, e) => repaints++;
                // As the side view's insert tool adds it.
                new LabelAdder(SoundScene.Current).AddShape(new Point3D(5, 5, 1.2), new Point2D(0, 0), null);
            });
            Assert.True(repaints > 0);
        }

        [Fact]
        public void DeleteKeyInTheTopAndSideViewsRemovesTheSelectedReceiverAndUndoBringsItBack()
        {
            var receivers = new List<int>();
            WithTopView((main, top) =>
            {
                var side = AudienceZonesTests.Controls(main).Single(control => control.Name == "SideView");
                foreach (var view in new[] { Canvas(top), AudienceZonesTests.Controls(side).OfType<App.Printing.Visualizer2DControl>().Single() })
                {
                    new LabelAdder(SoundScene.Current).AddShape(new Point3D(5, 5, 1.2), new Point2D(0, 0), null);
                    Mouse(top, "Down", 5, 5);
                    Mouse(top, "Up", 5, 5);
                    var key = System.Windows.Forms.Message.Create(view.Handle, 0x100, (IntPtr)System.Windows.Forms.Keys.Delete, IntPtr.Zero);
                    typeof(System.Windows.Forms.Control).GetMethod("ProcessKeyMessage", Hidden).Invoke(view, new object[] { key });
                    receivers.Add(SoundScene.Current.Receivers.Count);
                    typeof(MainForm).GetMethod("OnUndoClicked", Hidden).Invoke(main, new object[] { null, null });
                    receivers.Add(SoundScene.Current.Receivers.Count);
                    typeof(MainForm).GetMethod("OnRedoClicked", Hidden).Invoke(main, new object[] { null, null });
                }
            });
            Assert.Equal(new[] { 0, 1, 0, 1 }, receivers);
        }
    }
}
