/*
 * Builds the outline of the region between two rays, bounded by the nearest crossing polylines and
 * seen from secondRay's start. The constructor orders the rays and builds at once: it finds each
 * ray's nearest crossing, picks an outline case from which rays hit and on which paths, collects
 * path vertices between crossings, and drops hidden points by their angle from secondRay. The
 * outline is then closed through both ray starts. With no polylines or an empty outline, Anchor is
 * empty and Width and Height stay 0.
 */
using S4.Core;
using Geometry;
using Segment2D = Geometry.Interval;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Licensing {
internal class VisibilityPolygon: ILayoutMetrics {
private Interval secondRay;
private Interval firstRay;
private double height;
public double Height { get { return (height); } }
private double width;
public double Width { get { return (width); } }
private PathGeometry anchor;
public PathGeometry Anchor { get { return (anchor); } }
private readonly ICollection<PointPath> polylines;
public VisibilityPolygon(Interval firstRay, Interval secondRay, ICollection<PointPath> polylines) {
ArgumentGuard.ThrowIfNullNamed(firstRay, "firstRay");
ArgumentGuard.ThrowIfNullNamed(secondRay, "secondRay");
ArgumentGuard.ThrowIfNullNamed(polylines, "polylines");
this.polylines = polylines;
this.OrderRays(firstRay, secondRay);
this.Build();
}
/// <summary>
/// Swaps the rays when AngleBetween from the second ray's direction to the first's exceeds pi; all
/// later angles are measured from secondRay, so this fixes the sweep order.
/// </summary>
private void OrderRays(Interval first, Interval second) {
this.firstRay = first;
this.secondRay = second;
if (Point2D.AngleBetween((this.secondRay.End - this.secondRay.Start), (this.firstRay.End - this.firstRay.Start)) > Math.PI) {
this.firstRay = second;
this.secondRay = first;
}
}
private void Build() {
if (!(this.polylines.Any())) {
this.anchor = new PathGeometry(new List<Point2D>());
return ;
}
Optional<BoundaryPoint> secondHit = this.FindSecondHit(this.polylines);
Optional<BoundaryPoint> firstHit = this.FindFirstHit(this.polylines);
List<Point2D> outline = this.BuildOutline(firstHit, secondHit);
if ((outline.Count > 0)) {
// Width and Height are the X values of the first and last outline points, read before the two ray
// starts close the outline.
this.width = outline.First().X;
this.height = outline.Last().X;
outline.Add(this.firstRay.Start);
outline.Add(this.secondRay.Start);
}
this.anchor = new PathGeometry(outline);
}
/// <summary>
/// Cases in order: hits on different paths use BuildBetween, hits on one path use BuildAlong, only
/// a first-ray hit uses BuildFromFirstHit, and only a second-ray hit uses BuildFromSecondHit.
/// </summary>
private List<Point2D> BuildOutline(Optional<BoundaryPoint> firstHit, Optional<BoundaryPoint> secondHit) {
bool hasFirst = firstHit.HasValue;
bool hasSecond = secondHit.HasValue;
bool differentPaths = (((hasFirst && hasSecond)
            && (secondHit.Value.Path != firstHit.Value.Path)));
if (((!(hasFirst)
            && !(hasSecond)))) {
return (new List<Point2D>());
}
return (differentPaths? (this.BuildBetween(secondHit.Value, firstHit.Value)): ((hasSecond
        && hasFirst)? (this.BuildAlong(secondHit.Value, firstHit.Value)): (!(hasSecond)? (this.BuildFromFirstHit(firstHit.Value)): (this.BuildFromSecondHit(secondHit.Value)))));
}
private List<Point2D> BuildBetween(BoundaryPoint start, BoundaryPoint end) {
List<Point2D> points = new List<Point2D>();
points.Add(start.Point);
points.AddRange(this.CollectBetween(start, end));
points.Add(end.Point);
return (this.FilterVisible(points));
}
private List<Point2D> BuildAlong(BoundaryPoint start, BoundaryPoint end) {
List<Point2D> points = new List<Point2D>();
points.Add(start.Point);
points.AddRange(VisibilityPolygon.CollectPoints(end, start));
points.Add(end.Point);
return (this.FilterVisible(points));
}
/// <summary>
/// Walks in to the hit from the path end picked against firstRay, filters, then prepends where the
/// first edge meets secondRay; fewer than two points or no crossing gives an empty outline.
/// </summary>
private List<Point2D> BuildFromFirstHit(BoundaryPoint hit) {
List<Point2D> points = new List<Point2D>();
BoundaryPoint pathEnd = this.PathEndTowardFirst(hit);
points.AddRange(VisibilityPolygon.CollectPoints(hit, pathEnd));
points.Add(hit.Point);
points = this.FilterVisible(points);
Point2D intersection = Point2D.Zero();
if (!(this.TryIntersectSecond(points, ref intersection))) {
return (new List<Point2D>());
}
points.Insert(0, intersection);
return (points);
}
private List<Point2D> BuildFromSecondHit(BoundaryPoint hit) {
List<Point2D> points = new List<Point2D>();
BoundaryPoint pathEnd = this.PathEndTowardSecond(hit);
points.Add(hit.Point);
points.AddRange(VisibilityPolygon.CollectPoints(pathEnd, hit));
points = this.FilterVisible(points);
Point2D intersection = Point2D.Zero();
if (!(this.TryIntersectFirst(points, ref intersection))) {
return (new List<Point2D>());
}
points.Add(intersection);
return (points);
}
/// <summary>
/// If the increasing-angle pass fails, the list is reversed in place, filtered with decreasing
/// angles and reversed back, so the result keeps the input order.
/// </summary>
private List<Point2D> FilterVisible(List<Point2D> points) {
if ((points.Count > 0)) {
List<Point2D> visible = this.FilterMonotonic(points, 1);
if (!(visible.Any())) {
points.Reverse();
visible = this.FilterMonotonic(points, -1);
visible.Reverse();
}
points = visible;
}
return (points);
}
private List<Point2D> CollectBetween(BoundaryPoint first, BoundaryPoint second) {
List<Point2D> points = new List<Point2D>();
BoundaryPoint start = first;
BoundaryPoint end = this.PathEndTowardSecond(first);
points.AddRange(VisibilityPolygon.CollectPoints(end, start));
start = this.PathEndTowardFirst(second);
end = second;
points.AddRange(VisibilityPolygon.CollectPoints(end, start));
return (points);
}
/// <summary>
/// Returns the vertices strictly between two crossings in walking order, using end's path; a hit on
/// segment i sits between vertices i and i+1. Start segment 1 and end 4 give vertices 2, 3, 4;
/// start 4 and end 1 give 4, 3, 2; equal segments give none.
/// </summary>
private static List<Point2D> CollectPoints(BoundaryPoint end, BoundaryPoint start) {
PointPath path = end.Path;
int step = ((end.Index > start.Index)? 1: -1);
int first = ((step == 1)? (start.Index + 1): start.Index);
int stop = ((step == 1)? (end.Index + 1): end.Index);
List<Point2D> points = new List<Point2D>();
int index = first;
while ((index != stop)) {
points.Add(path.Points[index]);
index = (index + step);
}
return (points);
}
/// <summary>
/// Keeps the first point, then each point whose angle from secondRay, times direction, does not
/// fall below the last kept angle and stays under pi. Example with direction 1 and angles 0.2, 0.5,
/// 0.4, 0.7: 0.2 and 0.5 are kept, 0.4 is hidden, and 0.7 is kept after the re-emergence check
/// below.
/// </summary>
private List<Point2D> FilterMonotonic(List<Point2D> points, int direction) {
double lastAngle = Point2D.AngleBetween((this.secondRay.End - this.secondRay.Start), (points.First() - this.secondRay.Start));
lastAngle = VisibilityPolygon.NormalizeAngle(lastAngle);
List<Point2D> visible = new List<Point2D>();
visible.Add(points.First());
bool hidden = false;
for (int index = 1; (index < points.Count); index++) {
Point2D previous = points[(index - 1)];
Point2D current = points[index];
double angle = Point2D.AngleBetween((this.secondRay.End - this.secondRay.Start), (current - this.secondRay.Start));
angle = VisibilityPolygon.NormalizeAngle(angle);
if ((((angle * direction) 
            >= (lastAngle * direction))
            && (angle < Math.PI))) {
Point2D intersection;
// On re-emergence, the edge from the hidden point is crossed with the sight line to the last kept
// point. A crossing nearer than that point fails the whole pass; otherwise the crossing is added.
if ((hidden && this.TryIntersectSight(previous, current, visible, out intersection))) {
if (this.IsCloser(intersection, visible)) {
return (new List<Point2D>());
}
visible.Add(intersection);
}
visible.Add(current);
lastAngle = angle;
hidden = false;
continue;
}
hidden = true;
}
if (hidden) {
return (new List<Point2D>());
}
return (visible);
}
private bool TryIntersectSight(Point2D previous, Point2D current, List<Point2D> visible, out Point2D intersection) {
Segment2D sight = new Segment2D(this.secondRay.Start, visible.Last());
Segment2D edge = new Segment2D(previous, current);
intersection = default(Point2D);
return (sight.TryIntersect(edge, ref intersection));
}
private bool IsCloser(Point2D point, List<Point2D> visible) {
double pointDistance = this.secondRay.Start.DistanceTo(point);
double lastDistance = this.secondRay.Start.DistanceTo(visible.Last());
return (pointDistance < lastDistance);
}
private bool TryIntersectFirst(List<Point2D> points, ref Point2D intersection) {
return (VisibilityPolygon.TryIntersectRay(points, this.firstRay, 1, ref intersection));
}
/// <summary>
/// Direction 1 crosses the last edge and -1 the first; the crossing counts only when
/// ray.ParameterOf it is non-negative.
/// </summary>
private static bool TryIntersectRay(List<Point2D> points, Interval ray, int direction, ref Point2D intersection) {
if ((points.Count < 2)) {
return (false);
}
int index = ((direction == 1)? (points.Count - 1): 1);
Segment2D edge = new Segment2D(points[index], points[(index - 1)]);
Segment2D line = new Segment2D(ray.Start, ray.End);
if (!(edge.TryIntersect(line, ref intersection))) {
return (false);
}
return (ray.ParameterOf(intersection) >= 0);
}
private bool TryIntersectSecond(List<Point2D> points, ref Point2D intersection) {
return (VisibilityPolygon.TryIntersectRay(points, this.secondRay, -1, ref intersection));
}
private BoundaryPoint PathEndTowardSecond(BoundaryPoint boundary) {
return (VisibilityPolygon.PathEnd(boundary, this.secondRay, 1));
}
/// <summary>
/// Marks which end to walk to. If the normalized angle of vertex Index+1 from the ray, times
/// direction, is below pi times direction, it returns index Count-1, else -1, with a zero point.
/// CollectPoints then covers the rest of the path up to the last vertex or down to vertex 0.
/// </summary>
private static BoundaryPoint PathEnd(BoundaryPoint boundary, Interval ray, int direction) {
PointPath path = boundary.Path;
return (new BoundaryPoint(((VisibilityPolygon.NormalizeAngle(Point2D.AngleBetween((ray.End - ray.Start), (path.Points[(boundary.Index + 1)] - ray.Start))) * direction) 
            < (Math.PI * direction))? (path.Points.Count - 1): -1, Point2D.Zero(), path));
}
/// <summary>
/// Shifts by 1e-5 before taking the remainder, so an angle just under a full turn, such as 2π minus
/// 1e-6, wraps to about 9e-6.
/// </summary>
private static double NormalizeAngle(double angle) {
return (((angle + (1e-05))
            % (2 * Math.PI)));
}
private BoundaryPoint PathEndTowardFirst(BoundaryPoint boundary) {
return (VisibilityPolygon.PathEnd(boundary, this.firstRay, -1));
}
private Optional<BoundaryPoint> FindSecondHit(IEnumerable<PointPath> paths) {
return (VisibilityPolygon.FindNearestHit(paths, this.secondRay));
}
private Optional<BoundaryPoint> FindFirstHit(IEnumerable<PointPath> paths) {
return (VisibilityPolygon.FindNearestHit(paths, this.firstRay));
}
/// <summary>
/// Checks every segment of every path; only a strictly nearer crossing replaces the current hit, so
/// ties keep the earliest, and hit stays null when nothing crosses.
/// </summary>
private static Optional<BoundaryPoint> FindNearestHit(IEnumerable<PointPath> paths, Interval ray) {
double nearest = double.MaxValue;
BoundaryPoint hit = null;
foreach (PointPath path in paths) {
List<Interval> segments = VisibilityPolygon.ToSegments(path);
for (int index = 0; (index < segments.Count); index++) {
Interval segment = segments[index];
Point2D crossing = default(Point2D);
if (ray.TryIntersect(segment, ref crossing)) {
double distance = (ray.Start - crossing).Length;
if ((distance < nearest)) {
nearest = distance;
hit = new BoundaryPoint(index, crossing, path);
}
}
}
}
return (hit);
}
/// <summary>
/// A path of n points gives n-1 segments; fewer than two points give none.
/// </summary>
private static List<Interval> ToSegments(PointPath path) {
List<Interval> segments = new List<Interval>();
for (int index = 0; (index < (path.Points.Count - 1)); index++) {
Interval segment = new Interval(path.Points[index], path.Points[(index + 1)]);
segments.Add(segment);
}
return (segments);
}
}
/// <summary>
/// Index is a segment index for real crossings, or Count-1 or -1 when PathEnd uses it only to mark
/// a path end.
/// </summary>
internal class BoundaryPoint {
private readonly int index;
public int Index { get { return (index); } }
private readonly Point2D point;
public Point2D Point { get { return (point); } }
private readonly PointPath path;
public PointPath Path { get { return (path); } }
public BoundaryPoint(int index, Point2D point, PointPath path) {
this.index = index;
this.point = point;
this.path = path;
}
}
}
