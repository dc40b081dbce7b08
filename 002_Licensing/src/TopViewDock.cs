using System;
using System.Drawing;
using System.Windows.Forms;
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
            canvas.DoubleClick += OnCanvasDoubleClick;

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
                }
                scene = value;
                scene.SelectionChanged += OnSceneSelectionChanged;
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
            var grid = presenter.TopView.Grid;
            visibleArea.Channel.Bounds.Set(grid.Min, grid.Max);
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
        /// Model coordinates of a canvas pixel: the visible area spans the canvas, Y grows upward.
        /// </summary>
        private EventRunner.Point2D ToModel(Point pixel)
        {
            var bounds = visibleArea.Channel.Bounds;
            double x = bounds.Min.X + pixel.X * bounds.Width / Math.Max(1, canvas.Width);
            double y = bounds.Max.Y - pixel.Y * bounds.Height / Math.Max(1, canvas.Height);
            return new EventRunner.Point2D(x, y);
        }

        private void OnCanvasMouseMove(object sender, MouseEventArgs e)
        {
            var point = ToModel(e.Location);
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

        private void OnCanvasMouseDown(object sender, MouseEventArgs e)
        {
            contextPoint = e.Location;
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
