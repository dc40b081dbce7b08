/*
 * Renders samples projected onto a side-view plane into one bitmap on a BackgroundWorker and hands
 * it, with its world bounds, to Changed as an ImageState. Start copies the flags and extent into
 * fields that OnDoWork reads on the worker thread, then begins a run. If a run is already busy,
 * Start stores the settings and cancels it, and OnRunWorkerCompleted restarts with them instead of
 * raising Changed. DrawPoint projects each sample through the projection's location and colours it
 * from the viewport's range.
 */
using Geometry;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

namespace Licensing
{
    internal class SideViewRenderer : IInputSource
    {
        private readonly IViewPort viewPort;

        private readonly IPositionable projection;

        /// <summary>
        /// Responsible to render the 3D image in a seperate thread.
        /// </summary>
        private readonly BackgroundWorker worker;

        /// <summary>
        /// Copied from the settings in Start; OnDoWork passes it to the ImageState.
        /// </summary>
        private ViewFlags2 flags;

        /// <summary>
        /// used to rerun the rendering if the data changed while the rendering was running.
        /// </summary>
        private ViewportSettings pendingSettings;

        /// <summary>
        /// Extent in plane coordinates, filled by Start and read by OnDoWork: minX comes from
        /// settings.Left, maxX from Top, minY from Right and maxY from Bottom.
        /// </summary>
        private double maxX;

        private double minX;

        private double maxY;

        private double minY;

        public SideViewRenderer(IPositionable sideViewProjection, IViewPort viewPort)
        {
            // Only the projection is checked for null.
            if (sideViewProjection == null)
            {
                throw new ArgumentNullException("sideViewProjection");
            }

            this.projection = sideViewProjection;
            this.viewPort = viewPort;
            this.worker = new BackgroundWorker();

            pendingSettings = null;

            this.worker.WorkerSupportsCancellation = true;
            this.worker.RunWorkerCompleted += OnRunWorkerCompleted;
            this.worker.DoWork += OnDoWork;
        }

        public event ValueChangedHandler2 Changed;

        public virtual event Action Ended;

        public void Start(ViewportSettings settings)
        {
            // These fields are written before the busy check, so they hold the newest settings
            // even when the request is only parked.
            flags = settings.Flags;
            minX = settings.Left;
            maxX = settings.Top;
            minY = settings.Right;
            maxY = settings.Bottom;
            // If the Generator is busy -> Cancel async
            if (this.worker.IsBusy)
            {
                // The running pass is cancelled, and OnRunWorkerCompleted calls Start again with
                // these settings once it ends.
                this.pendingSettings = settings;
                this.worker.CancelAsync();
                return;
            }
            // Request new State
            this.pendingSettings = null;
            this.worker.RunWorkerAsync(settings);
        }

        public void Stop()
        {
            if (this.worker.IsBusy)
            {
                this.pendingSettings = null;
                this.worker.CancelAsync();
            }
            // Ended is raised on every call, whether or not a run was active.
            OnEnded();
        }

        // Invoke the Ended event
        private void OnEnded()
        {
            var handler = this.Ended;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            // The result is set first, so an argument that is not ViewportSettings still completes
            // with an empty ImageState.
            ImageState imageState = new ImageState(flags);
            e.Result = imageState;
           
                try
                {
                    if (e.Argument is ViewportSettings settings)
                    {
                        var nLayers = SpectrumExtensions.GetStepCount(settings.Flags);
                        var scale = (double)settings.Origin;

                        //Calulate image boundaries.
                        var bounds = new RectangleF((float)minX, (float)minY, (float)(maxX - minX), (float)(maxY - minY));

                        // One scale unit of padding per step, added to the bitmap size and split
                        // half to each side in the reported bounds.
                        double padding = scale * nLayers;

                        // Unlike the layer bitmaps, one pixel per scale unit: width 10 plus
                        // padding 2 at scale 0.5 gives round(12 / 0.5) = 24 pixels. Made in the 32 bpp format
                        // FastBitmap locks it in, so the pixels it writes keep their colours when drawn.
                        var imgBitmap = new Bitmap((int)Math.Round((bounds.Width + padding) / scale), (int)Math.Round((bounds.Height+padding) / scale), PixelFormat.Format32bppRgb);
                        var bitmapImage = new Persistence2.FastBitmap(imgBitmap);
                        bitmapImage.Lock(System.Drawing.Imaging.ImageLockMode.WriteOnly);
                        // Clear the bitmap
                        bitmapImage.FillSquare(imgBitmap.Width / 2, imgBitmap.Height / 2, imgBitmap.Width + imgBitmap.Height, 0xffffff);

                        // Without samples, the cleared bitmap is dropped and the run is reported
                        // as cancelled.
                        if (settings.Samples == null)
                        {
                            bitmapImage.Unlock();
                            e.Cancel = true;
                            return;
                        }
                        int i = 0;
                        foreach (var p in settings.Samples)
                        {
                            // i counts drawn points only, so the check runs before the first point
                            // and then after every further 100 drawn; skipped samples add checks
                            // only while i sits on a multiple of 100.
                            if (i % 100 == 0 && worker.CancellationPending)
                            {
                                bitmapImage.Unlock();
                                e.Cancel = true;
                                return;
                            }
                            if ((p.Resolution & settings.Flags) > 0)
                            {
                                DrawPoint(p, bounds, scale, nLayers, bitmapImage, imgBitmap);
                                i++;
                            }
                        }
                        bitmapImage.Unlock();

                        imageState.Image = imgBitmap;
                        // The reported bounds extend half the padding on every side, matching the
                        // padded bitmap size.
                        var viewBounds = new Paths.ViewBounds(new EventRunner.Point2D(minX - padding/2, minY - padding / 2), new EventRunner.Point2D(maxX + padding / 2, maxY + padding / 2));
                        imageState.Bounds = viewBounds;
                    }
                    // A cancel arriving after the loop still marks the run cancelled, so the
                    // finished image is not published.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                }
                catch(Exception x)
                {
                    // Errors are printed to the console and treated as a cancellation.
                    Console.WriteLine(x.Message);
                    e.Cancel = true;
                }
            
        }

        private void DrawPoint(Sample sample, RectangleF bounds, double scale, int layerCount, Persistence2.FastBitmap image, Bitmap bitmap)
        {
            // The sample's 3D position is projected onto the side-view plane before it is mapped
            // to pixels.
            var p = projection.Location.ProjectToPlane(new EventRunner.Point3D(sample.Position.X, sample.Position.Y, sample.Position.Z));

            var p2 = new PointF((float)p.X, (float)p.Y);
            // One pixel per scale unit, unlike the two-per-unit layer bitmaps.
            int xIndex = (int)Math.Round((p2.X - bounds.Left) / scale);
            int yIndex = (int)Math.Round((p2.Y - bounds.Top) / scale);

            if (!double.IsNaN(sample.Level))
            {
                // The viewport's range is cloned for every drawn point.
                uint fill = viewPort.CloneSvRange().GetRgb((float)sample.Level);
                // Integer half of the step count: 4 steps give 2, and 1 step gives 0.
                int radius = layerCount/2;
                // Columns shift right by the radius and rows flip so that larger Y sits higher:
                // with scale 0.5, minY 0, y 2, height 24 and radius 2, the row is 24 - 4 - 2 = 18.
                image.FillSquare(radius + xIndex, bitmap.Height - yIndex - radius, radius, fill);
            }
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A pending request replaces publishing: the cancelled result is dropped and a new run
            // starts.
            if (pendingSettings != null)
            {
                Start(pendingSettings);
            }
            else if (!e.Cancelled && Changed != null)
            {
                // Raised only for runs that were not cancelled, with the bitmap and its padded
                // bounds.
                Changed(this, e.Result as ImageState);
            }
        }
    }
}
