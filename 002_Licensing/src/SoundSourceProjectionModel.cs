/*
 * Computes the 2D view bounds for a sound source panel projected onto a frame derived from its
 * layout, and keeps them current. The constructor builds the frame and starts from bounds holding
 * only the origin. It wraps each series in a change tracker, subscribes Update to panel frames,
 * the frame, options, max height and all four trackers, then runs Update once. Update rebuilds the
 * bounds from the panel's depth, the max height and values collected from the four series, then
 * writes them into the same position object. Changed is forwarded straight to the frame's
 * FrameChanged, so bounds changes from other sources do not raise it.
 */
using S4.Core;
using Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing {
    internal class SoundSourceProjectionModel : IScope2, IDisposable {
        private readonly ProjectionFrame frame;
        private readonly ViewBounds position;
        private readonly IScalable maxHeight;
        private readonly IObservableSeries<IPanelModel> soundSources;
        private readonly IObservableSeries<IGroupNode2> zones;
        private readonly IObservableSeries<IExecutableNode> receivers;
        private readonly IObservableSeries<IPresetSource> lineSegments;
        private readonly ItemChangeTracker<IGroupNode2> zoneTracker;
        private readonly ItemChangeTracker<IExecutableNode> receiverTracker;
        private readonly ItemChangeTracker<IPresetSource> lineSegmentTracker;
        private readonly ItemChangeTracker<IPanelModel> soundSourceTracker;
        private readonly IPanelModel panel;
        private readonly IStatusReader options;

        public SoundSourceProjectionModel(IPanelModel panel, IScalable maxHeight, IObservableSeries<IPanelModel> soundSources, IObservableSeries<IGroupNode2> zones, IObservableSeries<IExecutableNode> receivers, IObservableSeries<IPresetSource> lineSegments, IStatusReader options) {
            // The frame takes panel.Layout as its source, panel.Left as the anchor and panel.Right
            // as the up vector.
            this.frame = new ProjectionFrame(panel.Layout,panel.Left,panel.Right);
            this.position = new ViewBounds(Enumerable.Repeat<Point2D>(Point2D.Zero(),1));
            this.panel = panel;
            this.options = options;
            this.maxHeight = maxHeight;
            this.soundSources = soundSources;
            this.zones = zones;
            this.receivers = receivers;
            this.lineSegments = lineSegments;
            this.soundSourceTracker = AdapterExtensions.ToAdapter(this.soundSources);
            this.zoneTracker = AdapterExtensions.ToAdapter(this.zones);
            this.receiverTracker = AdapterExtensions.ToAdapter(this.receivers);
            this.lineSegmentTracker = AdapterExtensions.ToAdapter(this.lineSegments);
            this.Subscribe();
            this.Update();
        }

        public PlaneWithCoordinateSystem LineGeometry {
            get {
                return frame.Frame;
            }
        }

        public AnchorFrame Position {
            get {
                return position;
            }
        }

        public event Action Changed {
            add {
                this.frame.FrameChanged += value;
            }
            remove {
                this.frame.FrameChanged -= value;
            }
        }

        /// <summary>
        /// Detaches the panel, options and max-height handlers, then disposes the frame and the
        /// four trackers.
        /// </summary>
        public void Dispose() {
            this.Unsubscribe();
            this.frame.Dispose();
            this.receiverTracker.Dispose();
            this.soundSourceTracker.Dispose();
            this.lineSegmentTracker.Dispose();
            this.zoneTracker.Dispose();
        }

        private void Subscribe() {
            this.panel.FramesAdded += this.OnFramesChanged;
            this.panel.FramesRemoved += this.OnFramesChanged;
            this.frame.FrameChanged += this.Update;
            this.options.SoundSourceShowBehindChanged += this.Update;
            this.maxHeight.Scaled += this.Update;
            this.soundSourceTracker.Changed += this.Update;
            this.zoneTracker.Changed += this.Update;
            this.receiverTracker.Changed += this.Update;
            this.lineSegmentTracker.Changed += this.Update;
        }

        private void OnFramesChanged(IEnumerable<IFrameSource> frames) {
            this.Update();
        }

        private void Unsubscribe() {
            this.panel.FramesAdded -= this.OnFramesChanged;
            this.panel.FramesRemoved -= this.OnFramesChanged;
            this.options.SoundSourceShowBehindChanged -= this.Update;
            this.maxHeight.Scaled -= this.Update;
        }

        private void Update() {
            // Bounds start at the single point (0,0), so the origin is always inside the result.
            var bounds = new ViewBounds(Enumerable.Repeat<Point2D>(Point2D.Zero(),1));
            var depth = this.ComputeDepth();
            // Adds a point at negative depth on X and max height on Y; for example, depth 3 and
            // factor 10 add (-3,10).
            bounds.Update(new Point2D(-depth,maxHeight.Factor));
            // The values come from the four series measured against the current frame. The largest
            // is always added at Y 0, and the smallest only while SoundSourceShowBehind is on.
            var values = ProjectionHelpers.CollectValues(this.frame.Frame,soundSources,zones,receivers,lineSegments);
            bounds.Update(new Point2D(values.Max(),0));
            if (options.SoundSourceShowBehind) {
                bounds.Update(new Point2D(values.Min(),0));
            }
            // If the box's diagonal is under 1, adding (1,1) and (0,0) makes it cover at least the
            // unit square. For example, bounds of (0,0) to (0.3,0.4) have length 0.5 and become
            // (0,0) to (1,1).
            if ((bounds.Max-bounds.Min).Length < 1) {
                bounds.Update(new Point2D(1,1));
                bounds.Update(new Point2D(0,0));
            }
            // Copying into the existing position, rather than replacing it, keeps the object
            // returned by Position up to date.
            position.Set(bounds.Min,bounds.Max);
        }

        /// <summary>
        /// Projects the four XY corners of the panel's extent, at Z 0, onto the frame and takes the
        /// smallest X. It returns how far the layout origin's projected X lies beyond that minimum;
        /// for example, an origin at X 5 with a corner minimum of 2 gives depth 3.
        /// </summary>
        private double ComputeDepth() {
            var info = new PositionProvider(panel).Info;
            var minX = Enumerable.Select(Enumerable.Select(new[] {new Vector3(info.MinX,info.MinY,0),new Vector3(info.MaxX,info.MinY,0),new Vector3(info.MinX,info.MaxY,0),new Vector3(info.MaxX,info.MaxY,0)},frame.Frame.ProjectToPlane),point => point.X).Min();
            return frame.Frame.ProjectToPlane(panel.Layout.Position.Origin).X-minX;
        }
    }
}
