/*
 * Maps 2D points onto the surface of an area that sits inside a zone. The area's child curves are
 * read as triangles, and each point is projected with the zone body's position and orientation,
 * lifted to a computed height and mapped back. Points outside every triangle also get their
 * distance to the nearest edge. The triangles, edges and bounds are cached and rebuilt lazily
 * after the zone body's Changed event or certain area state changes. Curves, projection and
 * heights are all read through the GuiFramework's Invoke, and Dispose removes the two handlers the
 * constructor adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using BRASATRA.ObjectModel.Interfaces;
using s4fgi;
using S4.Core.Data.Objects;

namespace Licensing
{
    internal class SoundSourceGeometry : Agents.DataObject, IStreamMapper, Agents.IWorkItem, IDisposable
    {
        private readonly IEditableItem area;
        private readonly GuiFramework guiFramework;
        private readonly List<Interval> edges;
        private readonly IGroupNode2 zone;
        private ViewBounds bounds;
        private bool isUpToDate;
        private List<Triangle2D> triangles;
        /// <summary>
        /// Invoked on every invalidation; the constructor points it at Pause.
        /// </summary>
        private Action changed;
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Action Changed
        {
            get
            {
                return this.changed;
            }
            set
            {
                this.changed = value;
            }
        }
        public AnchorFrame Projection
        {
            get
            {
                this.EnsureUpToDate();
                return this.bounds;
            }
        }
        public IEnumerable<PlacementResult> TransformPoints(IEnumerable<Point2D> points)
        {
            this.EnsureUpToDate();
            // The projection is fetched fresh on each call and is not cached with the triangles.
            PositionOrientation2 projection = this.GetProjection();
            // Each input point is placed at Z = 0 and mapped with Forward. Only the X and Y of the
            // result are used for the triangle test, and its Z is later replaced by the height.
            List<Point3D> projectedPoints = Enumerable.ToList<Point3D>(Enumerable.Select<Point2D, Point3D>(points, point => projection.Forward(new Point3D(point.X, point.Y, 0.0))));
            List<double> heights = this.RunOnGui<List<double>>(() => this.ComputeHeights(projectedPoints));
            List<PlacementResult> placements = new List<PlacementResult>();
            for (int i = 0; i < projectedPoints.Count; i++)
            {
                double distance = 0.0;
                Point2D locationOnPlane = new Point2D(projectedPoints[i].X, projectedPoints[i].Y);
                // Points inside any triangle keep distance 0. For a point outside, the distance is
                // the smallest over all cached edges, so at least one curve must exist whenever a
                // point can fall outside.
                if (!Enumerable.Any<Triangle2D>(this.triangles, triangle => TriangleExtensions.TriangleContains(triangle, locationOnPlane)))
                {
                    distance = Enumerable.Min<Interval>(this.edges, edge => edge.DistanceTo(locationOnPlane));
                }
                // Example: with a height of 2.5 for point i, the projected point gets Z = 2.5
                // before Inverse maps it back. The results keep the input order and count.
                placements.Add(new PlacementResult(projection.Inverse(projectedPoints[i].WithZ(heights[i])), distance));
            }
            return placements;
        }
        public SoundSourceGeometry(IEditableItem area, IGroupNode2 zone, GuiFramework guiFramework) : base(DataObjectType.AsyncStream)
        {
            this.edges = new List<Interval>();
            SoundSourceGeometry.ValidateArguments(area, zone, guiFramework);
            // Changed must be assigned before Invalidate runs, because Invalidate calls it without
            // a null check. The cache starts stale and is built on first use.
            this.Changed = new Action(this.Pause);
            this.area = area;
            this.zone = zone;
            this.guiFramework = guiFramework;
            this.Invalidate();
            this.zone.Body.Changed += this.Invalidate;
            this.area.StateChanged += this.OnAreaStateChanged;
        }
        public void Dispose()
        {
            this.zone.Body.Changed -= this.Invalidate;
            this.area.StateChanged -= this.OnAreaStateChanged;
        }
        private void OnAreaStateChanged(ItemState2 state)
        {
            // Only the Closed, Active and Paused states mark the geometry stale; any other state
            // leaves the cache as it is.
            if (state == ItemState2.Closed || state == ItemState2.Active || state == ItemState2.Paused)
            {
                this.Invalidate();
            }
        }
        private void Invalidate()
        {
            this.isUpToDate = false;
            this.Changed();
        }
        private void EnsureUpToDate()
        {
            if (this.isUpToDate)
            {
                return;
            }
            // Curves and projection come from two separate Invoke calls. Each curve's first three
            // corners become one triangle, using only their X and Y as stored, without applying
            // the projection.
            List<CurveSegment> curves = this.RunOnGui<List<CurveSegment>>(new Func<List<CurveSegment>>(this.CopyCurves));
            PositionOrientation2 projection = this.GetProjection();
            this.triangles = Enumerable.ToList<Triangle2D>(Enumerable.Select<CurveSegment, Triangle2D>(curves, curve => new Triangle2D(new Vector2[]
            {
                new Vector2(curve.Corners[0].X, curve.Corners[0].Y),
                new Vector2(curve.Corners[1].X, curve.Corners[1].Y),
                new Vector2(curve.Corners[2].X, curve.Corners[2].Y)
            })));
            this.edges.Clear();
            foreach (Triangle2D triangle in this.triangles)
            {
                // Each triangle adds the edges 0→1, 1→2 and 2→0, so n curves give 3n edges, and a
                // side shared by two triangles is stored twice.
                for (int i = 0; i < 3; i++)
                {
                    this.edges.Add(new Interval(triangle[i], triangle[(i + 1) % 3]));
                }
            }
            // Unlike the triangles, the bounds use every corner of every curve, first mapped with
            // Inverse and then stripped of Z.
            this.bounds = new ViewBounds(Enumerable.Select<Point3D, Point2D>(Enumerable.Select<Point3D, Point3D>(Enumerable.SelectMany<CurveSegment, Point3D>(curves, curve => curve.Corners), vertex => projection.Inverse(vertex)), vertex => new Point2D(vertex.X, vertex.Y)));
            this.isUpToDate = true;
        }
        private List<double> ComputeHeights(List<Point3D> projectedPoints)
        {
            // When the area is not a member of the zone, every height is 0.0, one per point.
            // Otherwise each height is the zone's ComputeWeight at the point's X and Y plus the
            // area's Length; for example, a weight of 1.2 with a Length of 0.3 gives 1.5.
            if (!Enumerable.Contains<IEditableItem>(this.zone.Members, this.area))
            {
                return Enumerable.ToList<double>(Enumerable.Repeat<double>(0.0, projectedPoints.Count));
            }
            return Enumerable.ToList<double>(Enumerable.Select<Point3D, double>(projectedPoints, point => this.zone.ComputeWeight(this.area, point.X, point.Y) + this.area.Length));
        }
        private PositionOrientation2 GetProjection()
        {
            return this.RunOnGui<PositionOrientation2>(new Func<PositionOrientation2>(this.CreateProjection));
        }
        private T RunOnGui<T>(Func<T> action)
        {
            return this.guiFramework.Invoke<T>(action);
        }
        private static void ValidateArguments(IEditableItem area, IGroupNode2 zone, GuiFramework guiFramework)
        {
            if (area == null)
            {
                throw new ArgumentNullException("area");
            }
            if (zone == null)
            {
                throw new ArgumentNullException("zone");
            }
            if (guiFramework == null)
            {
                throw new ArgumentNullException("guiFramework");
            }
        }
        private List<CurveSegment> CopyCurves()
        {
            return Enumerable.ToList<CurveSegment>(Enumerable.Select<CurveSegment, CurveSegment>(this.area.Children, curve => new CurveSegment(curve)));
        }
        private PositionOrientation2 CreateProjection()
        {
            return new PositionOrientation2(this.zone.Body.Orientation, this.zone.Body.Position);
        }
    }
}
