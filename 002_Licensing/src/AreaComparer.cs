using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using BRASATRA.Focus.Model;

namespace Licensing
{
    /// <summary>
    /// An audience area: the part of an audience zone between two distances along the zone's depth.
    /// Its floor rises linearly from the start height to the end height; the listeners' ears are the
    /// ear height above it. The zone places the area's corners in the plan.
    /// </summary>
    internal class AreaComparer : IShapeModel
    {
        [Flags]
        public enum ChangeFlags
        {
            None = 0,
            StartX = 1,
            StartY = 2,
            EndX = 4,
            EndY = 8,
            Name = 16,
            Anchor = 32,
            StartHeight = 64,
            MiddleHeight = 128,
            EndHeight = 256
        }

        /// <summary>
        /// The ear heights of a new area, the project's own defaults; the project hands on its
        /// values through ApplyAdjustment.
        /// </summary>
        public static double DefaultSittingHeight = 1.2, DefaultStandingHeight = 1.7, DefaultCustomHeight = 1.2;

        /// <summary>
        /// The number of chords an arc of an arc zone's area is drawn with.
        /// </summary>
        private const int ArcSteps = 32;

        private readonly EventRunner.ObjectId store = new EventRunner.ObjectId();
        private readonly List<NumberedPoint> receivers = new List<NumberedPoint>();
        private AudienceZone zone;
        private Guid identifier;
        private string label;
        private double startDistance, endDistance, startHeight, endHeight;
        private double sittingHeight = DefaultSittingHeight, standingHeight = DefaultStandingHeight, customHeight = DefaultCustomHeight;
        private Anchor earAnchor;
        private bool followsZoneScale;
        private bool isValid = true;
        private bool canDelete;
        private List<Sample> samples;
        private ViewFlags2 samplesFlags;
        private double samplesResolution;
        private bool samplesEdges;

        public AreaComparer(AudienceZone zone, string name, double startDistance, double endDistance, double startHeight, double endHeight, Anchor earAnchor, bool followsZoneScale)
        {
            this.zone = zone;
            this.label = name;
            this.startDistance = startDistance;
            this.endDistance = endDistance;
            this.startHeight = startHeight;
            this.endHeight = endHeight;
            this.earAnchor = earAnchor;
            this.followsZoneScale = followsZoneScale;
        }

        public AreaComparer(Persistence2.IValueStore store, string key, AudienceZone zone)
        {
            this.zone = zone;
            Load(store, key);
        }

        /// <summary>
        /// Orders areas by start distance, then by end distance.
        /// </summary>
        public static int Compare(IShapeModel first, IShapeModel second)
        {
            int result = first.StartDistance.CompareTo(second.StartDistance);
            return result != 0 ? result : first.EndDistance.CompareTo(second.EndDistance);
        }

        public event ItemSelectedHandler Changed;
        public event ItemFilterHandler Removing;
        public event Action<ChangeFlags> FlagsChanged;

        public EventRunner.ObjectId Store => store;
        /// <summary>
        /// As a shape's: a new Guid is made on the first read while none is set, so setting an
        /// empty one gives the area a new identity.
        /// </summary>
        public Guid Identifier
        {
            get
            {
                if (identifier == Guid.Empty)
                {
                    identifier = Guid.NewGuid();
                }

                return identifier;
            }
            set { identifier = value; }
        }

        public string Label
        {
            get { return label; }
            set { label = value; RaiseFlags(ChangeFlags.Name); }
        }

        public double StartDistance
        {
            get { return startDistance; }
            set { startDistance = value; samples = null; RaiseFlags(ChangeFlags.StartX); }
        }

        public double EndDistance
        {
            get { return endDistance; }
            set { endDistance = value; samples = null; RaiseFlags(ChangeFlags.EndX); }
        }

        public double StartHeight
        {
            get { return startHeight; }
            set { startHeight = value; samples = null; RaiseFlags(ChangeFlags.StartY); }
        }

        public double EndHeight
        {
            get { return endHeight; }
            set { endHeight = value; samples = null; RaiseFlags(ChangeFlags.EndY); }
        }

        public double ControlX
        {
            get { return (startDistance + endDistance) / 2d; }
            set
            {
                double shift = value - ControlX;
                startDistance += shift;
                endDistance += shift;
                samples = null;
                RaiseFlags(ChangeFlags.StartX | ChangeFlags.EndX);
            }
        }

        public double ControlY
        {
            get { return (startHeight + endHeight) / 2d; }
            set
            {
                double shift = value - ControlY;
                startHeight += shift;
                endHeight += shift;
                samples = null;
                RaiseFlags(ChangeFlags.StartY | ChangeFlags.EndY);
            }
        }

        /// <summary>
        /// The world rectangle that this profile's rendered level bitmap covers.
        /// </summary>
        public RectangleF Bounds { get; set; }

        /// <summary>
        /// The length of the profile from its start to its end point.
        /// </summary>
        public double Length
        {
            get
            {
                double run = endDistance - startDistance, rise = endHeight - startHeight;
                return Math.Sqrt(run * run + rise * rise);
            }
        }

        /// <summary>
        /// The slope of the floor. Setting it keeps the start point and both distances and moves the
        /// end height.
        /// </summary>
        public global::Geometry.Angle2 Metrics
        {
            get { return new global::Geometry.Angle2(endDistance - startDistance, endHeight - startHeight); }
            set { EndHeight = startHeight + (endDistance - startDistance) * Math.Tan(value.Radians); }
        }

        public double Area
        {
            get
            {
                switch (earAnchor)
                {
                    case Anchor.Start: return sittingHeight;
                    case Anchor.Middle: return standingHeight;
                    default: return customHeight;
                }
            }
        }

        public Anchor EarAnchor
        {
            get { return earAnchor; }
            set { earAnchor = value; samples = null; RaiseFlags(ChangeFlags.Anchor); }
        }

        public bool FollowsZoneScale => followsZoneScale;

        public bool IsValid
        {
            get { return isValid; }
            set { isValid = value; }
        }

        public bool CanDelete
        {
            get { return canDelete; }
            set
            {
                if (canDelete != value)
                {
                    canDelete = value;
                    NotifyChanged(this, AudienceAreaChangedTypes.CanBeRemoved, ProjectChangedStage.FromGUI);
                }
            }
        }

        public double Angle2 => zone.GetAreaScale(this);
        public double Opacity => zone.GetAreaWidth(this);
        public double Margin => zone.GetAreaHeight(this);
        public double Padding => zone.GetAreaRotation(this);
        public double Stroke => zone.GetAreaOffsetX(this);
        public double Tilt => zone.GetAreaOffsetY(this);
        public double Depth => zone.GetAreaWeight(this);
        public double Weight => zone.GetAreaDepth(this);

        public PointF LineStart => new PointF((float)zone.GetAreaMargin(this), (float)zone.GetAreaPadding(this));
        public PointF LineEnd => new PointF((float)zone.GetAreaStroke(this), (float)zone.GetAreaTilt(this));

        public List<NumberedPoint> Receivers => receivers;

        /// <summary>
        /// The area is shown, and handled on the canvas, through its zone.
        /// </summary>
        public ICanvasItem Display => zone;
        public DraggableHandle Style => zone.Style;

        public void MoveBy(double x, double y, double scale)
        {
            zone.MoveBy(x, y, scale);
        }

        public System.Windows.Forms.Cursor GetCursor(double x, double y, double scale, bool dragging)
        {
            return zone.GetCursor(x, y, scale, dragging);
        }

        public void NotifyChanged(object sender, AudienceAreaChangedTypes changeType, ProjectChangedStage stage)
        {
            Changed?.Invoke(sender, new AudienceAreaChangedEventArgs2(this, changeType, stage));
        }

        public bool ApplyChange(AudienceZone zone, ProjectChangedStage stage)
        {
            if (this.zone == zone)
            {
                return false;
            }

            this.zone = zone;
            samples = null;
            NotifyChanged(this, AudienceAreaChangedTypes.Location, stage);
            return true;
        }

        /// <summary>
        /// Sets the ear height that the anchor stands for: Start sitting, Middle standing, End custom.
        /// </summary>
        public void ApplyAdjustment(Anchor anchor, double value)
        {
            switch (anchor)
            {
                case Anchor.Start: sittingHeight = value; break;
                case Anchor.Middle: standingHeight = value; break;
                default: customHeight = value; break;
            }

            if (anchor == earAnchor)
            {
                samples = null;
            }

            RaiseFlags(anchor == Anchor.Start ? ChangeFlags.StartHeight : anchor == Anchor.Middle ? ChangeFlags.MiddleHeight : ChangeFlags.EndHeight);
        }

        /// <summary>
        /// Asks the listeners (the zone's areas) to remove this area; returns whether they did.
        /// </summary>
        public bool Remove(IDocumentState document)
        {
            ItemFilterHandler handler = Removing;
            return handler != null && handler(this, new ItemWrapper(document));
        }

        public void AddReceiver(NumberedPoint receiver)
        {
            receivers.Add(receiver);
        }

        public void RemoveReceiver(NumberedPoint receiver)
        {
            receivers.Remove(receiver);
        }

        public bool Contains(double x, double y)
        {
            List<PointF> outline = GetOutline(zone);
            bool inside = false;
            for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
            {
                if ((outline[i].Y > y) != (outline[j].Y > y)
                    && x < (outline[j].X - outline[i].X) * (y - outline[i].Y) / (outline[j].Y - outline[i].Y) + outline[i].X)
                {
                    inside = !inside;
                }
            }

            return inside;
        }

        /// <summary>
        /// A point hits the area when it lies inside it or within the tolerance of its outline.
        /// </summary>
        public bool IsHit(double x, double y, double tolerance)
        {
            if (Contains(x, y))
            {
                return true;
            }

            List<PointF> outline = GetOutline(zone);
            PointF point = new PointF((float)x, (float)y);
            for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
            {
                if (global::Geometry.GeometryMath.PointSegmentDistance(point, outline[j], outline[i]) <= tolerance)
                {
                    return true;
                }
            }

            return false;
        }

        public double GetHeight(double x, double y, bool earHeight)
        {
            double height = startHeight + GetDepthFraction(zone, x, y) * (endHeight - startHeight);
            return earHeight ? height + Area : height;
        }

        public double GetMaxEdge()
        {
            return isValid ? Math.Max(startHeight, endHeight) : double.NaN;
        }

        public double GetMinEdge()
        {
            return isValid ? Math.Min(startHeight, endHeight) : double.NaN;
        }

        /// <summary>
        /// The copy has its own identity and no receivers.
        /// </summary>
        public IShapeModel Clone(AudienceZone zone)
        {
            AreaComparer copy = new AreaComparer(zone, label, startDistance, endDistance, startHeight, endHeight, earAnchor, followsZoneScale);
            copy.sittingHeight = sittingHeight;
            copy.standingHeight = standingHeight;
            copy.customHeight = customHeight;
            copy.isValid = isValid;
            copy.canDelete = canDelete;
            return copy;
        }

        /// <summary>
        /// The section of the area along the line through (x, y) in the given direction: distance
        /// along the line against the height of the floor, or of the ears.
        /// </summary>
        public IEnumerable<GraphicsPath> BuildPaths(double x, double y, global::Geometry.Angle2 direction, AudienceZone zone, bool earHeight)
        {
            double cos = direction.Cosine, sin = direction.Sine;
            List<PointF> outline = GetOutline(zone);
            double first = double.NaN, last = double.NaN;
            for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
            {
                double edgeX = outline[i].X - outline[j].X, edgeY = outline[i].Y - outline[j].Y;
                double cross = cos * edgeY - sin * edgeX;
                if (Math.Abs(cross) < 1e-9)
                {
                    continue;
                }

                // s runs along the line, t along the edge from j to i.
                double dx = outline[j].X - x, dy = outline[j].Y - y;
                double t = (sin * dx - cos * dy) / cross;
                if (t < 0 || t > 1)
                {
                    continue;
                }

                double s = (dx * edgeY - dy * edgeX) / cross;
                first = double.IsNaN(first) ? s : Math.Min(first, s);
                last = double.IsNaN(last) ? s : Math.Max(last, s);
            }

            List<GraphicsPath> paths = new List<GraphicsPath>();
            if (double.IsNaN(first) || last <= first)
            {
                return paths;
            }

            PointF[] points = new PointF[ArcSteps + 1];
            for (int i = 0; i <= ArcSteps; i++)
            {
                double s = first + (last - first) * i / ArcSteps;
                double height = startHeight + GetDepthFraction(zone, x + s * cos, y + s * sin) * (endHeight - startHeight);
                points[i] = new PointF((float)s, (float)(earHeight ? height + Area : height));
            }

            GraphicsPath path = new GraphicsPath();
            path.AddLines(points);
            paths.Add(path);
            return paths;
        }

        /// <summary>
        /// Points a resolution apart along the line from (x1, y1) to (x2, y2) where it runs through the area, at ear
        /// height, nearest first.
        /// </summary>
        public IEnumerable<Sample> BuildItemsFor(double x1, double y1, double x2, double y2, ViewFlags2 flags, double resolution)
        {
            List<Sample> result = new List<Sample>();
            double length = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
            if (!isValid || !(resolution > 0) || !(length > 0))
            {
                return result;
            }

            foreach (GraphicsPath path in BuildPaths(x1, y1, new global::Geometry.Angle2(Math.Atan2(y2 - y1, x2 - x1) / Math.PI * 180.0), zone, false))
            {
                PointF[] section = path.PathPoints;
                for (double s = Math.Max(0, Math.Ceiling(section[0].X / resolution) * resolution); s <= Math.Min(length, section[section.Length - 1].X); s += resolution)
                {
                    double x = x1 + (x2 - x1) * s / length, y = y1 + (y2 - y1) * s / length;
                    if (Contains(x, y))
                    {
                        result.Add(new Sample(new Paths.Point3D(x, y, GetHeight(x, y, true)), flags, this));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The samples stay until the area or its zone changes (Reset), so the levels computed into
        /// them are kept.
        /// </summary>
        public IEnumerable<Sample> BuildItems(ViewFlags2 flags, double resolution, bool includeEdges, BackgroundWorker worker)
        {
            if (samples != null && samplesFlags == flags && samplesResolution == resolution && samplesEdges == includeEdges)
            {
                return samples;
            }

            List<Sample> result = CollectSamples(flags, resolution, includeEdges, worker, double.NegativeInfinity, double.PositiveInfinity, double.NegativeInfinity, double.PositiveInfinity);
            if (worker != null && worker.CancellationPending)
            {
                return new List<Sample>();
            }

            samples = result;
            samplesFlags = flags;
            samplesResolution = resolution;
            samplesEdges = includeEdges;
            return samples;
        }

        /// <summary>
        /// After a finished change of the profile: the samples are made again and the views read
        /// the profile anew.
        /// </summary>
        public void Update()
        {
            samples = null;
            RaiseFlags(ChangeFlags.StartX | ChangeFlags.StartY | ChangeFlags.EndX | ChangeFlags.EndY);
        }

        public void Reset()
        {
            samples = null;
        }

        /// <summary>
        /// Drops the levels computed into the samples.
        /// </summary>
        public void Invalidate()
        {
            if (samples == null)
            {
                return;
            }

            foreach (Sample sample in samples)
            {
                sample.Level = double.NaN;
            }
        }

        public void Load(Persistence2.IValueStore store, string name)
        {
            string guid = store.GetValue(name + ".Guid", string.Empty);
            if (guid.Length > 0)
            {
                identifier = new Guid(guid);
            }

            label = store.GetValue(name + ".Name", label);
            startDistance = store.GetValue(name + ".StartDistance", startDistance);
            endDistance = store.GetValue(name + ".EndDistance", endDistance);
            startHeight = store.GetValue(name + ".StartHeight", startHeight);
            endHeight = store.GetValue(name + ".EndHeight", endHeight);
            earAnchor = (Anchor)store.GetValue(name + ".EarAnchor", (int)earAnchor);
            sittingHeight = store.GetValue(name + ".SittingHeight", sittingHeight);
            standingHeight = store.GetValue(name + ".StandingHeight", standingHeight);
            customHeight = store.GetValue(name + ".CustomHeight", customHeight);
            followsZoneScale = store.GetValue(name + ".FollowsZoneScale", followsZoneScale);
            samples = null;
            // The receivers on the area come back on it; the scene adds them to its receiver list after loading.
            receivers.Clear();
            for (int i = 0; i < store.GetValue(name + ".ReceiverCount", 0); i++)
            {
                new NumberedPoint(store, name + ".Receiver[" + i + "]").Model = this;
            }
        }

        public void Save(Persistence2.IValueStore store, string name)
        {
            store.SetValue(name + ".Guid", Identifier.ToString());
            store.SetValue(name + ".Name", label);
            store.SetValue(name + ".StartDistance", startDistance);
            store.SetValue(name + ".EndDistance", endDistance);
            store.SetValue(name + ".StartHeight", startHeight);
            store.SetValue(name + ".EndHeight", endHeight);
            store.SetValue(name + ".EarAnchor", (int)earAnchor);
            store.SetValue(name + ".SittingHeight", sittingHeight);
            store.SetValue(name + ".StandingHeight", standingHeight);
            store.SetValue(name + ".CustomHeight", customHeight);
            store.SetValue(name + ".FollowsZoneScale", followsZoneScale);
            store.SetValue(name + ".ReceiverCount", receivers.Count);
            for (int i = 0; i < receivers.Count; i++)
            {
                receivers[i].WriteState(store, name + ".Receiver[" + i + "]");
            }
        }

        private void RaiseFlags(ChangeFlags flags)
        {
            FlagsChanged?.Invoke(flags);
        }

        /// <summary>
        /// Grid points of the resolution inside the area and the given range, at ear height; with
        /// includeEdges also points along the outline. A cancelled worker stops the sampling.
        /// </summary>
        private List<Sample> CollectSamples(ViewFlags2 flags, double resolution, bool includeEdges, BackgroundWorker worker, double minX, double maxX, double minY, double maxY)
        {
            List<Sample> result = new List<Sample>();
            if (!isValid || !(resolution > 0))
            {
                return result;
            }

            List<PointF> outline = GetOutline(zone);
            double left = double.PositiveInfinity, right = double.NegativeInfinity, bottom = double.PositiveInfinity, top = double.NegativeInfinity;
            foreach (PointF point in outline)
            {
                left = Math.Min(left, point.X);
                right = Math.Max(right, point.X);
                bottom = Math.Min(bottom, point.Y);
                top = Math.Max(top, point.Y);
            }

            left = Math.Max(left, minX);
            right = Math.Min(right, maxX);
            bottom = Math.Max(bottom, minY);
            top = Math.Min(top, maxY);
            for (double x = Math.Ceiling(left / resolution) * resolution; x <= right; x += resolution)
            {
                if (worker != null && worker.CancellationPending)
                {
                    return result;
                }

                for (double y = Math.Ceiling(bottom / resolution) * resolution; y <= top; y += resolution)
                {
                    if (Contains(x, y))
                    {
                        result.Add(new Sample(new Paths.Point3D(x, y, GetHeight(x, y, true)), flags, this));
                    }
                }
            }

            if (includeEdges)
            {
                for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
                {
                    double edgeX = outline[i].X - outline[j].X, edgeY = outline[i].Y - outline[j].Y;
                    int steps = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(edgeX * edgeX + edgeY * edgeY) / resolution));
                    for (int k = 0; k < steps; k++)
                    {
                        double x = outline[j].X + edgeX * k / steps, y = outline[j].Y + edgeY * k / steps;
                        result.Add(new Sample(new Paths.Point3D(x, y, GetHeight(x, y, true)), flags, this));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The outline in the plan. An arc zone's area is bounded by arcs about the zone's centre,
        /// where its two side edges meet; any other zone's area by its four corners.
        /// </summary>
        private List<PointF> GetOutline(AudienceZone zone)
        {
            PointF frontLeft = new PointF((float)zone.GetAreaScale(this), (float)zone.GetAreaWidth(this));
            PointF frontRight = new PointF((float)zone.GetAreaHeight(this), (float)zone.GetAreaRotation(this));
            PointF backLeft = new PointF((float)zone.GetAreaOffsetX(this), (float)zone.GetAreaOffsetY(this));
            PointF backRight = new PointF((float)zone.GetAreaWeight(this), (float)zone.GetAreaDepth(this));
            PointF centre;
            if (!(zone is ArcZone) || !TryGetCentre(frontLeft, backLeft, frontRight, backRight, out centre))
            {
                return new List<PointF> { frontLeft, frontRight, backRight, backLeft };
            }

            double start = Math.Atan2(backLeft.Y - centre.Y, backLeft.X - centre.X);
            double sweep = Math.Atan2(backRight.Y - centre.Y, backRight.X - centre.X) - start;
            while (sweep <= 0)
            {
                sweep += 2 * Math.PI;
            }

            double inner = Distance(frontLeft, centre), outer = Distance(backLeft, centre);
            List<PointF> outline = new List<PointF>();
            for (int i = 0; i <= ArcSteps; i++)
            {
                double angle = start + sweep * i / ArcSteps;
                outline.Add(new PointF((float)(centre.X + inner * Math.Cos(angle)), (float)(centre.Y + inner * Math.Sin(angle))));
            }

            for (int i = ArcSteps; i >= 0; i--)
            {
                double angle = start + sweep * i / ArcSteps;
                outline.Add(new PointF((float)(centre.X + outer * Math.Cos(angle)), (float)(centre.Y + outer * Math.Sin(angle))));
            }

            return outline;
        }

        /// <summary>
        /// Where the front of the area lies, 0, and its back, 1, for a point of the plan: along the
        /// zone's depth, or on an arc zone along the radius.
        /// </summary>
        private double GetDepthFraction(AudienceZone zone, double x, double y)
        {
            PointF frontLeft = new PointF((float)zone.GetAreaScale(this), (float)zone.GetAreaWidth(this));
            PointF backLeft = new PointF((float)zone.GetAreaOffsetX(this), (float)zone.GetAreaOffsetY(this));
            PointF frontRight = new PointF((float)zone.GetAreaHeight(this), (float)zone.GetAreaRotation(this));
            PointF backRight = new PointF((float)zone.GetAreaWeight(this), (float)zone.GetAreaDepth(this));
            PointF centre;
            if (zone is ArcZone && TryGetCentre(frontLeft, backLeft, frontRight, backRight, out centre))
            {
                double inner = Distance(frontLeft, centre), outer = Distance(backLeft, centre);
                double radius = Distance(new PointF((float)x, (float)y), centre);
                return outer - inner > 1e-9 ? (radius - inner) / (outer - inner) : 0d;
            }

            PointF start = LineStart, end = LineEnd;
            double dx = end.X - start.X, dy = end.Y - start.Y;
            double length = dx * dx + dy * dy;
            return length > 1e-12 ? ((x - start.X) * dx + (y - start.Y) * dy) / length : 0d;
        }

        /// <summary>
        /// The centre of an arc zone's area: the point where the lines of its two side edges meet,
        /// or its front corner where the area starts at the centre.
        /// </summary>
        private static bool TryGetCentre(PointF frontLeft, PointF backLeft, PointF frontRight, PointF backRight, out PointF centre)
        {
            centre = frontLeft;
            if (Distance(frontLeft, frontRight) < 1e-6)
            {
                return true;
            }

            double leftX = backLeft.X - frontLeft.X, leftY = backLeft.Y - frontLeft.Y;
            double rightX = backRight.X - frontRight.X, rightY = backRight.Y - frontRight.Y;
            double cross = leftX * rightY - leftY * rightX;
            if (Math.Abs(cross) < 1e-9)
            {
                return false;
            }

            double t = ((frontRight.X - frontLeft.X) * rightY - (frontRight.Y - frontLeft.Y) * rightX) / cross;
            centre = new PointF((float)(frontLeft.X + t * leftX), (float)(frontLeft.Y + t * leftY));
            return true;
        }

        private static double Distance(PointF first, PointF second)
        {
            double dx = first.X - second.X, dy = first.Y - second.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
