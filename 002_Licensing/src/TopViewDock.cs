using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BRASATRA.Focus.Model;
using WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
    /// <summary>
    /// Document window of the top view: hosts the top view canvas of the presenter, keeps its
    /// visible area, runs the sound map calculation with its progress bar and reports the pointer
    /// position to the status bar.
    /// </summary>
    internal class TopViewDock : DockContent, IImageSource
    {
        private readonly IValueHolder3 selection;
        private readonly ISubscriber mappingCoordinator;
        private readonly IChannelSource visibleArea;
        private readonly IValueLink presenter;
        private readonly Control canvas;
        private readonly ContextMenuStrip contextMenu;
        private AggregateProgress progress;
        private IDisposable mapping;
        private IBatchWriter2 directSound;
        private IFadeController pointerDisplay;
        private SoundScene scene;
        private BitmapCache levelMap;
        private ICanvasItem dragged;
        private EventRunner.Point2D dragPoint;
        private Point contextPoint;

        public TopViewDock(IValueHolder3 selection, Persistence2.UndoHistory dispatcher, s4dti.ThemeManager theme, ISubscriber mappingCoordinator, IResolverFactory progressBars,
            IChannelSource visibleArea, IValueLink presenter, ChartRangeManager colorLegend, IProjectSettings product, s4fgi.PresetViewFactory presets,
            ISnapshotFactory copyFlags, IResolver3 editors, IModelBuilder arrays, ISourceFactory systemSelection, IRouteBuilder systemHandler,
            IDocumentStore systemDefinitions, IValueBinder changeTracker, IBatchWriter filterApplier)
        {
            this.selection = selection;
            this.mappingCoordinator = mappingCoordinator;
            this.visibleArea = visibleArea;
            this.presenter = presenter;

            canvas = (Control)presenter.TopView.GetViewModel();
            canvas.Dock = DockStyle.Fill;
            canvas.MouseMove += OnCanvasMouseMove;
            canvas.MouseLeave += OnCanvasMouseLeave;
            canvas.MouseDown += OnCanvasMouseDown;
            canvas.MouseUp += OnCanvasMouseUp;
            canvas.DoubleClick += OnCanvasDoubleClick;
            canvas.Paint += OnCanvasPaint;

            contextMenu = ImageContextMenu.Create(this, () => ImageCallback);
            contextMenu.Items.Add("Move origin...", null, OnMoveOriginClick);
            contextMenu.Items.Add("Options...", null, OnOptionsClick);
            canvas.ContextMenuStrip = contextMenu;

            progress = new AggregateProgress();
            Control progressBar = (Control)progressBars.CreateProgressBar(progress).ProgressView;
            progressBar.Dock = DockStyle.Bottom;

            Controls.Add(canvas);
            Controls.Add(progressBar);
            Text = "Top view";
            HideOnClose = true;
            DockAreas = DockAreas.Document | DockAreas.Float;

            visibleArea.Channel.Bounds.Changed += OnVisibleAreaChanged;
            ResetMapping();
        }

        public EventHandler OptionsRequested { get; set; }

        public Action<double, double> OriginRequested { get; set; }

        public ImageCallback ImageCallback { get; set; }

        public event EventHandler ObjectPropertiesRequested;

        public event ObjectEventHandler CursorObjectChanged;

        public bool ShowRuler { get; set; }

        public bool OverviewOpen { get; set; }

        public bool ColorLegendOpen { get; set; }

        public IObservableSeries<IPanelModel> PageSources { get; set; }

        public SoundScene Scene
        {
            get { return scene; }
            set
            {
                if (scene != null)
                {
                    scene.SelectionChanged -= OnSceneSelectionChanged;
                    scene.RenderWorker.Changed -= OnLevelMapChanged;
                    scene.ZoneChanged -= OnReceiverListChanged;
                }
                scene = value;
                scene.SelectionChanged += OnSceneSelectionChanged;
                scene.RenderWorker.Changed += OnLevelMapChanged;
                scene.ZoneChanged += OnReceiverListChanged;
            }
        }

        /// <summary>
        /// The lower left corner of the visible area in model coordinates; setting it moves the
        /// area and keeps its size.
        /// </summary>
        public PointF ViewOffset
        {
            get
            {
                var bounds = visibleArea.Channel.Bounds;
                return new PointF((float)bounds.Min.X, (float)bounds.Min.Y);
            }
            set
            {
                var bounds = visibleArea.Channel.Bounds;
                double width = bounds.Width;
                double height = bounds.Height;
                bounds.Set(new EventRunner.Point2D(value.X, value.Y), new EventRunner.Point2D(value.X + width, value.Y + height));
            }
        }

        /// <summary>
        /// Fits the visible area to the drawn model; a refresh repaints the canvas at once.
        /// </summary>
        public void ZoomToFit(bool refresh)
        {
            RectangleF fit = scene.GetBounds();
            fit.Inflate(0.1f * fit.Width, 0.1f * fit.Height);
            visibleArea.Channel.Bounds.Set(new EventRunner.Point2D(fit.Left, fit.Top), new EventRunner.Point2D(fit.Right, fit.Bottom));
            if (refresh)
            {
                canvas.Refresh();
            }
        }

        /// <summary>
        /// The direct sound at the pointer goes to this writer.
        /// </summary>
        public void AddToolbar(IBatchWriter2 pointerLevel)
        {
            directSound = pointerLevel;
        }

        /// <summary>
        /// The pointer position goes to this display.
        /// </summary>
        public void AddOverlay(IFadeController display)
        {
            pointerDisplay = display;
        }

        /// <summary>
        /// Starts the sound map calculation again from scratch.
        /// </summary>
        public void ResetMapping()
        {
            StopRendering();
            mapping = mappingCoordinator.Subscribe(progress);
        }

        /// <summary>
        /// Starts the calculation when none runs and repaints the map.
        /// </summary>
        public void RefreshMapping()
        {
            if (mapping == null)
            {
                mapping = mappingCoordinator.Subscribe(progress);
            }
            canvas.Invalidate();
        }

        public void StopRendering()
        {
            if (mapping != null)
            {
                mapping.Dispose();
                mapping = null;
            }
        }

        public void OnRefreshRequested(object sender, EventArgs e)
        {
            canvas.Refresh();
        }

        public bool HasData()
        {
            return scene != null && scene.SoundSourceItems.Count > 0;
        }

        public Bitmap CaptureImage()
        {
            return CaptureImageSized(canvas.Width, canvas.Height);
        }

        public Bitmap CaptureImageSized(int width, int height)
        {
            // The canvas leaves the docking while it draws at the asked size.
            canvas.Dock = DockStyle.None;
            canvas.Size = new Size(width, height);
            var image = new Bitmap(width, height);
            canvas.DrawToBitmap(image, new Rectangle(0, 0, width, height));
            canvas.Dock = DockStyle.Fill;
            return image;
        }

        protected override string GetPersistString()
        {
            return "TopView";
        }

        /// <summary>
        /// Model coordinates of a canvas pixel: the section the canvas shows spans it, Y grows upward.
        /// </summary>
        private EventRunner.Point2D ToModel(Point pixel)
        {
            var bounds = presenter.TopView.Viewport;
            double x = bounds.Min.X + pixel.X * bounds.Width / Math.Max(1, canvas.Width);
            double y = bounds.Max.Y - pixel.Y * bounds.Height / Math.Max(1, canvas.Height);
            return new EventRunner.Point2D(x, y);
        }

        /// <summary>
        /// Draws the plan under the sound sources' canvas, in the section it shows: the grid, each
        /// zone's areas with their level map while mapping is on, the zone outlines and the receivers.
        /// </summary>
        private void OnCanvasPaint(object sender, PaintEventArgs e)
        {
            var shown = presenter.TopView.Viewport;
            if (scene == null || shown.Width <= 0 || shown.Height <= 0)
            {
                return;
            }
            float sx = (float)(canvas.Width / shown.Width);
            float sy = (float)(canvas.Height / shown.Height);
            Graphics graphics = e.Graphics;
            GraphicsState state = graphics.Save();
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.Transform = new Matrix(sx, 0f, 0f, -sy, (float)(-shown.Min.X * sx), (float)(shown.Max.Y * sy));
            using (Pen grid = new Pen(Color.Gainsboro, 0f))
            using (Pen outline = new Pen(Color.DimGray, 0f))
            using (Brush area = new SolidBrush(Color.FromArgb(60, Color.SteelBlue)))
            using (Brush receiver = new SolidBrush(Color.DarkRed))
            {
                if (MainForm.Settings2.ShowGridTop != 0)
                {
                    double step = MainForm.Settings2.TopView_Grid_AutoSize ? Math.Pow(10, Math.Floor(Math.Log10(Math.Max(shown.Width, shown.Height))) - 1) : Units2.Units.ToMetricLength(MainForm.Settings2.TopView_Grid_DistanceInUnit);
                    for (double x = Math.Ceiling(shown.Min.X / step) * step; x <= shown.Max.X; x += step)
                    {
                        graphics.DrawLine(grid, (float)x, (float)shown.Min.Y, (float)x, (float)shown.Max.Y);
                    }
                    for (double y = Math.Ceiling(shown.Min.Y / step) * step; y <= shown.Max.Y; y += step)
                    {
                        graphics.DrawLine(grid, (float)shown.Min.X, (float)y, (float)shown.Max.X, (float)y);
                    }
                }
                foreach (AudienceZone zone in scene.AudienceZones)
                {
                    foreach (IShapeModel member in zone.Geometry.Areas)
                    {
                        using (GraphicsPath corners = new GraphicsPath())
                        {
                            corners.AddPolygon(new[] { new PointF((float)member.Angle2, (float)member.Opacity), new PointF((float)member.Margin, (float)member.Padding), new PointF((float)member.Depth, (float)member.Weight), new PointF((float)member.Stroke, (float)member.Tilt) });
                            Bitmap levels = null;
                            if (MainForm.Settings2.MappingSettingsMappingOn && levelMap != null && levelMap.Bitmaps.TryGetValue(member, out levels))
                            {
                                graphics.SetClip(corners);
                                graphics.DrawImage(levels, ((AreaComparer)member).Bounds);
                                graphics.ResetClip();
                            }
                            else
                            {
                                graphics.FillPath(area, corners);
                            }
                            graphics.DrawPath(outline, corners);
                        }
                    }
                    using (GraphicsPath path = zone.BuildPath())
                    {
                        graphics.DrawPath(outline, path);
                    }
                }
                foreach (NumberedPoint point in scene.Receivers)
                {
                    using (GraphicsPath marker = point.CreateCircle(4f / sx))
                    {
                        graphics.FillPath(receiver, marker);
                    }
                }
            }
            graphics.Restore(state);
        }

        private void OnLevelMapChanged(object sender, BitmapCache cache)
        {
            levelMap = cache;
            canvas.Invalidate();
        }

        /// <summary>A receiver inserted or removed is drawn at once.</summary>
        private void OnReceiverListChanged(object sender, ChangeStatus args)
        {
            canvas.Invalidate();
        }

        private void OnCanvasMouseMove(object sender, MouseEventArgs e)
        {
            var point = ToModel(e.Location);
            if (dragged != null)
            {
                MoveDragged(point, ProjectChangedStage.Drag);
            }
            if (directSound != null)
            {
                directSound.Write(new EventRunner.Point3D(point.X, point.Y, 0d));
            }
            else if (pointerDisplay != null)
            {
                pointerDisplay.ShowPoint2D(new EventRunner.Point2D(point.X, point.Y));
            }
        }

        private void OnCanvasMouseLeave(object sender, EventArgs e)
        {
            directSound?.Flush();
            pointerDisplay?.Clear();
        }

        /// <summary>
        /// A left press on a drawn item selects it and starts dragging it; its place follows
        /// the pointer until the button is released.
        /// </summary>
        private void OnCanvasMouseDown(object sender, MouseEventArgs e)
        {
            contextPoint = e.Location;
            var point = ToModel(e.Location);
            dragged = e.Button != MouseButtons.Left || scene == null ? null : scene.GetAllObjects().LastOrDefault(item => IsHit(item, point));
            dragPoint = point;
            if (dragged != null)
            {
                scene.SetSelected(this, dragged);
            }
        }

        private void OnCanvasMouseUp(object sender, MouseEventArgs e)
        {
            if (dragged != null)
            {
                MoveDragged(ToModel(e.Location), ProjectChangedStage.FinishedDragging);
                dragged = null;
            }
        }

        /// <summary>
        /// Moves the dragged item's place by the pointer's way since the last step.
        /// </summary>
        private void MoveDragged(EventRunner.Point2D point, ProjectChangedStage stage)
        {
            dragged.OriginX += point.X - dragPoint.X;
            dragged.OriginY += point.Y - dragPoint.Y;
            dragPoint = point;
            // Each kind tells its own listeners (the scene's undo step, the properties panels); all raise Changed2 too.
            if (dragged is NumberedPoint receiver) receiver.RaiseChanged(this, Scope.Primary, stage);
            else if (dragged is AudienceZone zone) zone.NotifyChanged(this, AudienceZoneChangedTypes.Position, stage);
            else if (dragged is SoundSourceBase source) source.OnProjectChanged(this, Option.PositionChanged, stage);
            else dragged.RaiseChanged(this, 0, stage);
            canvas.Invalidate();
        }

        /// <summary>
        /// A receiver is hit within four pixels of its place, a source inside its outlines, any
        /// other item inside its plan outline.
        /// </summary>
        private bool IsHit(ICanvasItem item, EventRunner.Point2D point)
        {
            var at = new PointF((float)point.X, (float)point.Y);
            if (item is NumberedPoint receiver)
            {
                return Math.Sqrt(Math.Pow(receiver.OriginX - at.X, 2) + Math.Pow(receiver.OriginY - at.Y, 2)) * canvas.Width <= 4 * presenter.TopView.Viewport.Width;
            }
            if (item is ISoundSourceItem source)
            {
                // Mono's GDI+ finds a point in a path at one unit a pixel, so the outlines are asked in canvas pixels.
                var pixels = new Matrix((float)(canvas.Width / presenter.TopView.Viewport.Width), 0f, 0f, (float)(canvas.Height / presenter.TopView.Viewport.Height), 0f, 0f);
                var pixel = new[] { at };
                pixels.TransformPoints(pixel);
                return source.GetOutlines(new RectangleF(at, SizeF.Empty)).Select(path => (GraphicsPath)path.Clone()).Any(path => { path.Transform(pixels); return path.IsVisible(pixel[0]); });
            }
            using (GraphicsPath outline = item.BuildPath())
            {
                return outline.PointCount > 0 && outline.IsVisible(at);
            }
        }

        private void OnCanvasDoubleClick(object sender, EventArgs e)
        {
            if (selection.Value != null)
            {
                ObjectPropertiesRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnSceneSelectionChanged(object sender, TargetState state)
        {
            CursorObjectChanged?.Invoke(this, scene.SelectedSoundSource?.Owner);
            canvas.Invalidate();
        }

        private void OnVisibleAreaChanged()
        {
            canvas.Invalidate();
        }

        private void OnMoveOriginClick(object sender, EventArgs e)
        {
            var point = ToModel(contextPoint);
            OriginRequested?.Invoke(point.X, point.Y);
        }

        private void OnOptionsClick(object sender, EventArgs e)
        {
            OptionsRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
