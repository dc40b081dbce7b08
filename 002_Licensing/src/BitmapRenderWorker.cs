/*
 * Renders sample points into one bitmap per AreaComparer layer on a BackgroundWorker and hands the
 * finished set to Changed as a BitmapCache. Start begins a run. If a run is already busy, Start
 * stores the options and cancels it, and OnRunWorkerCompleted then restarts with the stored
 * options instead of publishing the cancelled result. On the worker thread, OnDoWork calls
 * RenderLayers, which groups samples by tag in BuildTree and turns each group into a bitmap
 * through RenderLayer, CreateBitmap, CreateCanvas, DrawPoints and DrawPoint. Each step returns
 * true when cancellation stopped it, and that true passes back up the chain so that partial
 * bitmaps are disposed.
 */
using Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace Licensing
{
    internal class BitmapRenderWorker : IController
    {
        /// <summary>
        /// Only one run happens at a time, and cancellation is cooperative, so the render methods
        /// poll CancellationPending themselves.
        /// </summary>
        private readonly BackgroundWorker worker;

        /// <summary>
        /// Holds the options from the latest Start made while a run was busy; when it is non-null,
        /// the completed handler restarts with them instead of raising Changed.
        /// </summary>
        private RenderOptions pendingOptions;

        private ValueFunc calculator;

        public BitmapRenderWorker()
        {
            this.worker = new BackgroundWorker();

            pendingOptions = null;

            // Without this, CancelAsync throws, and neither Start nor Stop could interrupt a run.
            this.worker.WorkerSupportsCancellation = true;
            this.worker.RunWorkerCompleted += this.OnRunWorkerCompleted;
            this.worker.DoWork += this.OnDoWork;
        }

        public ValueFunc Calculator
        {
            get
            {
                return this.calculator;
            }

            set
            {
                this.calculator = value;
            }
        }

        public event ContextChangedHandler Changed;

        public void Start(RenderOptions options)
        {
            // A busy worker cannot start again, so the request is parked and the current run
            // cancelled; OnRunWorkerCompleted later calls Start with these options, and that call
            // is the one that makes the Calculator and sound-source checks.
            if (this.worker.IsBusy)
            {
                this.pendingOptions = options;
                this.worker.CancelAsync();
                return;
            }

            // Nothing is rendered and no event is raised without a Calculator, or while the
            // current SoundScene has no sound sources.
            if (this.Calculator == null || !SoundScene.Current.HasSoundSources())
            {
                return;
            }
            this.pendingOptions = null;
            this.worker.RunWorkerAsync(options);
        }

        public void Stop()
        {
            if (!this.worker.IsBusy)
            {
                return;
            }
            // Clearing this first keeps the completed handler from restarting a run that Stop
            // ended.
            pendingOptions = null;
            this.worker.CancelAsync();
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            BitmapCache cache = new BitmapCache();

            try
            {
                // A true from RenderLayers means cancellation, and every such path has set
                // e.Cancel, so the bitmaps made so far are disposed here and never reach Changed.
                // A missing argument or null Samples falls through and yields an empty cache.
                if (e.Argument is RenderOptions options && options.Samples != null && RenderLayers(e, options, cache))
                {
                    foreach (var cached in cache.Bitmaps.Values)
                    {
                        cached.Dispose();
                    }
                    return;
                }

                e.Result = cache;
            }
            catch (Exception)
            {
                // Any failure is reported as a cancellation, so Changed is not raised for this
                // run.
                e.Cancel = true;
            }
        }

        private bool RenderLayers(DoWorkEventArgs e, RenderOptions options, BitmapCache cache)
        {
            // Keyed by each sample's AreaComparer tag, so samples sharing a tag form one layer.
            var sampleTree = new Dictionary<AreaComparer, List<Sample>>();

            // Build the tree
            if (BuildTree(e, options, sampleTree))
            {
                return true;
            }
            
            // Create the 2d bitmaps from the pushed data
            foreach (var levelAndPoints in sampleTree)
            {
                if (RenderLayer(e, levelAndPoints, options, sampleTree, cache))
                {
                    return true;
                }
            }

            // A cancel requested after the last layer still discards the whole set.
            if (!this.worker.CancellationPending)
            {
                return false;
            }

            e.Cancel = true;

            return true;
        }

        /// <summary>
        /// Builds the tree by pushing the data based on their dynamic range criteria.
        /// </summary>
        private bool BuildTree(DoWorkEventArgs e, RenderOptions options, Dictionary<AreaComparer, List<Sample>> sampleTree)
        {
            foreach (var point in options.Samples)
            {
                var tag = point.Tag as AreaComparer;
                // Samples without a AreaComparer tag belong to no layer and are skipped.
                if (tag == null)
                {
                    continue;
                }
                // Cancellation is polled only when a new tag first appears, not for every sample.
                if (!sampleTree.ContainsKey(tag))
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return true;
                    }
                    List<Sample> tool = new List<Sample>();
                    sampleTree.Add(tag, tool);
                }
                // A tag is registered even when all its samples have a NaN level; its list then
                // stays empty and RenderLayer skips it.
                if (!double.IsNaN(point.Level))
                {
                    sampleTree[tag].Add(point);
                }               
            }
            return false;
        }
        
        /// <summary>
        /// Draw the points into layers
        /// </summary>
        private bool RenderLayer(DoWorkEventArgs e, KeyValuePair<AreaComparer, List<Sample>> levelAndPoints, RenderOptions options, Dictionary<AreaComparer, List<Sample>> sampleTree, BitmapCache cache)
        {
            var points = levelAndPoints.Value;
            // The sort is in place, and this list is the same object as sampleTree[level], so
            // DrawPoints later paints in X-then-Y order and a later square overwrites an earlier
            // overlapping one.
            points.Sort(CompareSamples);

            var level = levelAndPoints.Key;
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return true;
            }

            if (points.Count == 0)
            {
                return false;
            }

            Bitmap tool;
            if (CreateBitmap(e, options, sampleTree, points, level, out tool))
            {
                // The half-drawn bitmap was never added to the cache, so it is disposed here.
                tool.Dispose();
                return true;
            }
            
            //Map bitmap to its layer.
            cache.Bitmaps.Add(level, tool);

            return false;
        }

        /// <summary>
        /// Converts a list of points to a bitmap
        /// </summary>
        private bool CreateBitmap(DoWorkEventArgs e, RenderOptions options, Dictionary<AreaComparer, List<Sample>> sampleTree, List<Sample> points, AreaComparer level, out Bitmap bitmap)
        {
            // RenderLayer skips empty lists, so Max always has a point here.
            var dynrange = points.Select(point => SpectrumExtensions.FindLowest(point.Resolution)).Max();
            // dynrange is the largest of the points' lowest Resolution flags; it sets the dot size
            // through GetStepCount and is also the mask DrawPoints uses to choose which points to
            // paint.
            var nLayers  = SpectrumExtensions.GetStepCount(dynrange);
            float scale = (float)options.Threshold;

            RectangleF region;

            CreateCanvas(points, scale, nLayers, out region, out bitmap, out Persistence2.FastBitmap image);

            if (DrawPoints(e, sampleTree, level, dynrange, region, scale, options, nLayers, image))
            {
                return true;
            }

            image.Unlock();
            // The layer key keeps the padded world rectangle that the bitmap covers.
            level.Bounds = region;


            return false;
        }

        private static void CreateCanvas(List<Sample> points, float scale, int layerCount, out RectangleF region, out Bitmap bitmap, out Persistence2.FastBitmap image)
        {
            var padding = scale * layerCount;

            //Calculate image boundaries.
            var right = (float)points.Max(point => point.Position.X);
            var left = (float)points.Min(point => point.Position.X);
            var top = (float)points.Max(point => point.Position.Y);
            var bottom = (float)points.Min(point => point.Position.Y);

            // The rectangle starts at the smallest Y, and DrawPoint measures rows from region.Top
            // without flipping, so rows grow with Y.
            region = new RectangleF(left - padding/2, bottom - padding / 2, right - left + padding, top - bottom + padding);
            // Two pixels per scale unit: a width of 10 plus padding 2 (scale 0.5, 4 steps) gives
            // round(2 × 12 / 0.5) = 48 pixels.
            bitmap = new Bitmap((int)Math.Round(2 * (right - left + padding) / scale), (int)Math.Round(2 * (top - bottom + padding) / scale), PixelFormat.Format24bppRgb);
            
            image = new Persistence2.FastBitmap(bitmap);
            // The image stays locked while points are drawn; CreateBitmap unlocks it on success
            // and DrawPoint unlocks it on cancellation.
            image.Lock(ImageLockMode.WriteOnly);
            // Clear the bitmap
            image.FillSquare(bitmap.Width / 2, bitmap.Height / 2, bitmap.Width + bitmap.Height, 0xffffff);
        }

        private bool DrawPoints(DoWorkEventArgs e, Dictionary<AreaComparer, List<Sample>> sampleTree, AreaComparer level, ViewFlags2 mask, RectangleF region, float scale, RenderOptions options, int radius, Persistence2.FastBitmap image)
        {
            foreach (var point in sampleTree[level])
            {
                // Only points sharing a bit with the layer's dynamic-range flag are painted; the
                // others leave no mark.
                if ((point.Resolution & mask) > 0)
                {
                    if (DrawPoint(e, region, scale, options, radius, image, point))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool DrawPoint(DoWorkEventArgs e, RectangleF region, float scale, RenderOptions options, int dotRadius, Persistence2.FastBitmap image, Sample sample)
        {
            var p = new PointF((float)sample.Position.X, (float)sample.Position.Y);

            // This uses the canvas's two-pixels-per-unit grid: with region.Left -1 and scale 0.5,
            // x = 2 maps to round(2 × 3 / 0.5) = 12.
            int xIndex = (int)Math.Round(2d * (p.X - region.Left) / scale);
            int yIndex = (int)Math.Round(2d * (p.Y - region.Top) / scale);

            if (!double.IsNaN(sample.Level))
            {
                uint fill = options.Style.GetRgb((float)sample.Level);
                int radius = dotRadius;
                image.FillSquare(xIndex, yIndex, radius, fill);
            }


            // Cancellation is polled after every point; on a cancel the image is unlocked here, so
            // CreateBitmap skips its own Unlock on that path.
            if (!worker.CancellationPending)
            {
                return false;
            }

            image.Unlock();
            e.Cancel = true;

            return true;
        }

        /// <summary>
        /// Orders by X, then Y; Z is ignored, so points differing only in height compare equal.
        /// </summary>
        public static int CompareSamples(Sample first, Sample second)
        {
            var x1 = first.Position.X;
            var x2 = second.Position.X;

            var y1 = first.Position.Y;
            var y2 = second.Position.Y;

            var directionX = x1.CompareTo(x2);

            if (directionX != 0)
            {
                return directionX;
            }
            else
            {
                var directionY = y1.CompareTo(y2);
                return directionY;
            }
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Without a host form nothing happens: pending options are not restarted and Changed
            // is not raised.
            if (FormHost.HostForm != null)
            {
                // The handler re-enters itself on the host form's thread, so the restart and the
                // Changed subscribers run there.
                if (FormHost.HostForm.InvokeRequired)
                {
                    FormHost.HostForm.Invoke(new RunWorkerCompletedEventHandler(OnRunWorkerCompleted), sender, e);
                    return;
                }
            }
            else
                return;
            // Fire only if the operation was not cancelled
            if (pendingOptions != null)
            {
                // Start runs its checks again and may decide not to render.
                Start(pendingOptions);
            }
            else if (!e.Cancelled && Changed != null)
            {
                Changed(this, e.Result as BitmapCache);
            }
        }
    }
}
