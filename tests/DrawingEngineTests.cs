using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Printing;
using ChartEditor;
using Geometry;
using Highlighting;
using S4.Core;
using s4dtd;
using s4dtg;
using s4dti;
using Xunit;

namespace Tests
{
    public class DrawingEngineTests
    {
        private static readonly Color AreaColor = Color.FromArgb(255, 0, 128, 0);
        private static readonly Color LineColor = Color.FromArgb(255, 200, 0, 0);

        /// <summary>A scene node as 002's visuals make them: a filled square, a line and labels.</summary>
        private sealed class Scene : VisualBase
        {
            private readonly bool hidesLabels;

            public Scene(double left, double bottom, double size, bool hidesLabels = false)
            {
                this.hidesLabels = hidesLabels;
                Areas.Add(new ArcShape(new SolidColorPaint(AreaColor), new PathGeometry(new[]
                {
                    new Point2D(left, bottom), new Point2D(left + size, bottom), new Point2D(left + size, bottom + size), new Point2D(left, bottom + size),
                })));
                Lines.Add(new LineShape(new[] { new Point2D(left, bottom + 2 * size), new Point2D(left + size, bottom + 2 * size) }, new SolidColorPaint(LineColor)));
            }

            public override bool lezc => hidesLabels;

            public override HighlightState Highlight => selected ? HighlightState.Selected : HighlightState.None;

            private bool selected;

            public void Select(bool value)
            {
                selected = value;
                OnAppearanceChanged();
            }
        }

        /// <summary>Takes the view's input as the engine's input controller would: picks the scene under the pointer, has a context menu.</summary>
        private sealed class PickTool : PointerInfo
        {
            private readonly Scene scene;

            private readonly PathGeometry area;

            private readonly ChangeSet menu;

            public PickTool(Scene scene, ChangeSet menu)
            {
                this.scene = scene;
                this.area = scene.Areas.First().Area;
                this.menu = menu;
            }

            public Point2D World;

            public ObjectId Clicked;

            public ObjectId Context { get; } = new ObjectId();

            public void OnMoved(Point2D world, Point2D pixel) => World = world;

            public void OnPressed(EventClickMouseButton button)
            {
                var xs = Enumerable.Range(0, area.Count).Select(i => area[i].X).ToList();
                var ys = Enumerable.Range(0, area.Count).Select(i => area[i].Y).ToList();
                scene.Select(button == EventClickMouseButton.Left && World.X >= xs.Min() && World.X <= xs.Max() && World.Y >= ys.Min() && World.Y <= ys.Max());
            }

            public bool TryGetMenu(out ChangeLogBase menu)
            {
                menu = this.menu;
                return menu.Items.Count > 0;
            }

            public void OnItemClicked(ObjectId item) => Clicked = item;

            public void OnReleased(EventClickMouseButton button) { }

            public void OnWheel(EventClickMouseButton button) { }

            public void OnDoubleClicked() { }

            public void OnLeft() { }

            public void OnKeyDown(KeyCode key) { }

            public void OnKeyUp(KeyCode key) { }

            public void OnResized(double horizontal, double vertical) { }
        }

        private static void Mouse(Control control, string handler, MouseButtons button, int x, int y)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        private static (IGridVisualizerFactory, Visualizer2DControl) Session(int width, int height)
        {
            var session = new SessionFactory().CreateSession();
            var view = (Visualizer2DControl)session.GetViewModel();
            view.Size = new Size(width, height);
            return (session, view);
        }

        private static Bitmap Draw(Control view)
        {
            var bitmap = new Bitmap(view.Width, view.Height);
            view.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, view.Width, view.Height));
            return bitmap;
        }

        [Fact]
        public void SurfaceDrawsTheSceneThroughTheWorldToPixelMapping()
        {
            var (session, view) = Session(200, 200);
            var scene = new Scene(10, 10, 30);
            scene.Labels.Add(new TextLabel("A", new Point2D(70, 25), new SolidColorPaint(Color.Black), 10, LabelPosition.clctr, false, Justification.SansSerif, true, false, 0));
            scene.Arrows.Add(new ArrowShape(new PathGeometry(new[] { new Point2D(60, 60), new Point2D(90, 60), new Point2D(75, 90) }), new SolidColorPaint(Color.Blue), new SolidColorPaint(Color.Black), 1, FillMode.sold, LineEnd.None));
            session.ReplaceNodes(new[] { scene });
            using (var bitmap = Draw(view))
            {
                // The label is centred on world (70, 25), pixel (140, 150).
                var text = from x in Enumerable.Range(120, 40) from y in Enumerable.Range(130, 40) where bitmap.GetPixel(x, y).ToArgb() == Color.Black.ToArgb() select x;
                Assert.NotEmpty(text);
                // World 0..100 stretched over 200 pixels, y upward: the square 10..40 covers pixels 20..80, 120..180.
                Assert.Equal(AreaColor.ToArgb(), bitmap.GetPixel(50, 150).ToArgb());
                Assert.NotEqual(AreaColor.ToArgb(), bitmap.GetPixel(100, 150).ToArgb());
                // The line at world y 70 lies on pixel row 60.
                Assert.Equal(LineColor.ToArgb(), bitmap.GetPixel(50, 60).ToArgb());
                // The outlined triangle (60, 60), (90, 60), (75, 90) is filled inside, pixel (150, 60).
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(150, 60).ToArgb());
            }
        }

        [Fact]
        public void MousePressOverAShapeSelectsItsNode()
        {
            var (session, view) = Session(200, 200);
            var scene = new Scene(10, 10, 30);
            var tool = new PickTool(scene, new ChangeSet());
            session.ReplaceNodes(new[] { scene });
            session.AddElement(tool);

            Mouse(view, "OnMouseMove", MouseButtons.None, 50, 150);
            Mouse(view, "OnMouseDown", MouseButtons.Left, 50, 150);
            Assert.Equal(25, tool.World.X, 6);
            Assert.Equal(25, tool.World.Y, 6);
            Assert.Equal(HighlightState.Selected, scene.Highlight);

            Mouse(view, "OnMouseMove", MouseButtons.None, 150, 50);
            Mouse(view, "OnMouseDown", MouseButtons.Left, 150, 50);
            Assert.Equal(HighlightState.None, scene.Highlight);
        }

        [Fact]
        public void UniformFitCentresTheContentInTheView()
        {
            var (session, view) = Session(200, 200);
            var tool = new PickTool(new Scene(0, 0, 10), new ChangeSet());
            session.AddElement(tool);
            session.Anchor = AlignmentKind.Uniform;
            session.Background = s4dtg.Brush.Center;
            session.Grid.Set(new Point2D(0, 0), new Point2D(100, 50));

            // 2 pixels per unit on both axes; the 100 pixels of height are centred, so the view's centre is the content's.
            Mouse(view, "OnMouseMove", MouseButtons.None, 100, 100);
            Assert.Equal(50, tool.World.X, 6);
            Assert.Equal(25, tool.World.Y, 6);
            Mouse(view, "OnMouseMove", MouseButtons.None, 0, 50);
            Assert.Equal(0, tool.World.X, 6);
            Assert.Equal(50, tool.World.Y, 6);
        }

        [Fact]
        public void PageRendererKeepsTheMarginsFree()
        {
            using (var page = new Bitmap(300, 300))
            using (var graphics = Graphics.FromImage(page))
            {
                graphics.Clear(Color.White);
                var margin = 0.01;
                var options = new ViewOptions(300, 300, true, null, new BoundingBox(new Point2D(0, 0), new Point2D(10, 10)), new RenderStyle(margin, margin, margin, margin),
                    s4dtg.Brush.Center, 1, 1, AlignmentKind.Stretch, new SolidColorPaint(Color.White), s4dtg.Brush.BottomLeft);
                new RendererFactory().CreateRenderer().Render(new List<IChartElement> { new Scene(0, 0, 10) }, graphics, options);

                var pixels = (int)(margin * 39.37007874015748 * graphics.DpiX);
                Assert.Equal(Color.White.ToArgb(), page.GetPixel(pixels - 3, 150).ToArgb());
                Assert.Equal(Color.White.ToArgb(), page.GetPixel(150, 300 - pixels + 3).ToArgb());
                Assert.Equal(AreaColor.ToArgb(), page.GetPixel(pixels + 3, 300 - pixels - 3).ToArgb());
                Assert.Equal(AreaColor.ToArgb(), page.GetPixel(150, 150).ToArgb());
            }
        }

        [Fact]
        public void RightReleaseShowsTheToolsMenuAndReportsTheClickedEntry()
        {
            var (session, view) = Session(200, 200);
            var menu = new ChangeSet();
            var entry = new ChangeItem { Title = "Export picture" };
            menu.Items.Add(entry);
            var tool = new PickTool(new Scene(0, 0, 10), menu);
            session.AddElement(tool);

            Mouse(view, "OnMouseUp", MouseButtons.Right, 20, 20);
            var shown = view.ContextMenuStrip.Items.Cast<ToolStripMenuItem>().Single();
            Assert.Equal("Export picture", shown.Text);
            shown.PerformClick();
            Assert.Same(entry.Origin, tool.Clicked);
            view.ContextMenuStrip.Close();
        }

        [Fact]
        public void OverlappingLabelsKeepTheOneOfHigherPriority()
        {
            var scene = new Scene(0, 0, 10, hidesLabels: true);
            var paint = new SolidColorPaint(Color.Black);
            scene.Labels.Add(new TextLabel("low", new Point2D(50, 50), paint, 5, LabelPosition.clctr, false, Justification.SansSerif, false, false, 1));
            scene.Labels.Add(new TextLabel("high", new Point2D(51, 50), paint, 5, LabelPosition.clctr, false, Justification.SansSerif, false, false, 2));
            scene.Labels.Add(new TextLabel("apart", new Point2D(10, 90), paint, 5, LabelPosition.clctr, false, Justification.SansSerif, false, false, 0));
            var viewport = new PlotViewport();
            var tree = new SceneTree(new BoundsProjector(viewport, new TextMeasurer()));
            tree.AddNodes(new[] { scene });

            var node = tree.Single();
            Assert.Equal(new[] { false, true, true }, node.ActiveStates);
        }

        [Fact]
        public void RemovingANodeWithItsChildInOneSelectionRemovesBoth()
        {
            var parent = new Scene(0, 0, 10);
            var child = new Scene(20, 20, 10);
            parent.Children.Add(child);
            var tree = new SceneTree(new BoundsProjector(new PlotViewport(), new TextMeasurer()));
            tree.AddNodes(new[] { parent });

            tree.RemoveIds(new[] { parent.Id, child.Id });
            Assert.Empty(tree);
        }

        [Fact]
        public void ContextMenuOpensAtThePointer()
        {
            var (session, view) = Session(200, 200);
            var menu = new ChangeSet();
            menu.Items.Add(new ChangeItem { Title = "Export picture" });
            session.AddElement(new PickTool(new Scene(0, 0, 10), menu));
            view.MousePositionProvider = () => new Point(120, 90);

            Mouse(view, "OnMouseUp", MouseButtons.Right, 20, 20);
            Assert.Equal(new Point(120, 90), view.ContextMenuStrip.Location);
            view.ContextMenuStrip.Close();
        }

        /// <summary>A tool as 002's drag tools are: a point marker on its item, hover and left drag.</summary>
        private sealed class MarkerTool : EditToolBase
        {
            public readonly List<string> Calls = new List<string>();

            public MarkerTool(Point2D at, double tolerance)
                : base(new[] { new ActionButton("Hover", ActionKind.Hover), new ActionButton("LMB Drag", ActionKind.LeftDrag) })
            {
                Frame = new PointMarker(at, 0, Alignment2.Data, tolerance, Alignment2.Data);
            }

            public override void OnEntered(ObjectId state, Point2D position) => Calls.Add("enter");

            public override void OnLeft(ObjectId state, Point2D position) => Calls.Add("leave");

            public override void OnDragStarted(ObjectId state, Point2D position) => Calls.Add("start");

            public override void OnDragged(ObjectId state, Point2D position) => Calls.Add($"drag {position.X}");

            public override void OnDragEnded(ObjectId state, Point2D position) => Calls.Add("end");
        }

        private sealed class ToolNode : IGridNode
        {
            public ToolNode(params ICellBehavior[] tools) { Tools = tools; }
            public ObjectId Id { get; } = new ObjectId();
            public LayoutEngine Layout { get; } = new LayoutEngine();
            public ICollection<ICellBehavior> Tools { get; }
            public bool IsEnabled => true;
            public int Level { get; set; }
            public ICollection<IGridNode> Children { get; } = new List<IGridNode>();
            public event System.Action<IGridNode> Changed, ToolsChanged, EnabledChanged, LevelChanged, Updated;
            public event System.Action<IGridNode, ICollection<IGridNode>> ChildrenAdded, ChildrenRemoved;
        }

        [Fact]
        public void ToolTreeGivesADragToTheToolThePressHitsUntilTheRelease()
        {
            var near = new MarkerTool(new Point2D(1, 1), 0.5);
            var far = new MarkerTool(new Point2D(5, 5), 0.5);
            var tools = new VisualCollection();
            tools.AddNodes(new[] { new ToolNode(near, far) });
            PointerInfo input = tools;

            input.OnMoved(new Point2D(1.2, 1), Point2D.Zero());
            input.OnPressed(EventClickMouseButton.Left);
            input.OnMoved(new Point2D(3, 1), Point2D.Zero());
            input.OnReleased(EventClickMouseButton.Left);
            input.OnMoved(new Point2D(3, 1), Point2D.Zero());
            input.OnKeyDown(KeyCode.Shift);

            Assert.Equal(new[] { "enter", "leave", "start", "drag 3", "end" }, near.Calls);
            Assert.Empty(far.Calls);
            Assert.True(tools.Context.TryActivate(KeyCode.Shift));
        }

        [Fact]
        public void ToolTreeGivesTheHigherLevelToolThePointsInItsNodesFrame()
        {
            // The turned node's tool sits at (1, 0) in its frame, (1, 1) in the world, over the other one's.
            var low = new MarkerTool(new Point2D(1, 1), 0.5);
            var high = new MarkerTool(new Point2D(1, 0), 0.5);
            var turned = new ToolNode(high) { Level = 1 };
            turned.Layout.Frame.Offset = new Point2D(1, 0);
            turned.Layout.Frame.Angle = System.Math.PI / 2;
            var tools = new VisualCollection();
            tools.AddNodes(new[] { new ToolNode(low), turned });
            PointerInfo input = tools;

            input.OnMoved(new Point2D(1.2, 1), Point2D.Zero());
            input.OnPressed(EventClickMouseButton.Left);
            input.OnMoved(new Point2D(1, 3), Point2D.Zero());
            input.OnReleased(EventClickMouseButton.Left);

            Assert.Empty(low.Calls);
            Assert.Equal(new[] { "enter", "leave", "start", "drag 3", "end" }, high.Calls);
        }
    }
}
