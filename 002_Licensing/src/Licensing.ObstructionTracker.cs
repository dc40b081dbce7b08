/*
 * Mirrors the edges of an analyzed zone's geometry as a list of PolylineVertex entries and reports
 * entries that disappear or appear. The constructor analyzes the group, subscribes to layout
 * changes and builds the initial list. On each change, entries are overwritten position by
 * position, the surplus is cut off, and entries for extra edges are appended, so any removal is
 * reported before the additions. The subscription lasts until Dispose.
 */
using TELVETIX;
using S4.Core;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Licensing {
internal class ObstructionTracker: IConnectionScope, IDisposable {
private readonly AudienceZone zone;
/// <summary>
/// After each layout change, entry i has been filled from edge i of Geometry.Edges.
/// </summary>
private List<PolylineVertex> connections;
private Action<IEnumerable<IConnectionEntry>> connectionsAdded;
public IEnumerable<IConnectionEntry> Connections { get { return connections; } }
private Action<IEnumerable<IConnectionEntry>> connectionsRemoved;
public event Action<IEnumerable<IConnectionEntry>> ConnectionsAdded { add { Action<IEnumerable<IConnectionEntry>> o_, oldValue, newValue; o_ = connectionsAdded; do { oldValue = o_; newValue = (Action<IEnumerable<IConnectionEntry>>)Delegate.Combine(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref connectionsAdded, newValue, oldValue); } while(o_ != oldValue); } remove { Action<IEnumerable<IConnectionEntry>> o_, oldValue, newValue; o_ = connectionsAdded; do { oldValue = o_; newValue = (Action<IEnumerable<IConnectionEntry>>)Delegate.Remove(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref connectionsAdded, newValue, oldValue); } while(o_ != oldValue); } }
public event Action<IEnumerable<IConnectionEntry>> ConnectionsRemoved { add { Action<IEnumerable<IConnectionEntry>> o_, oldValue, newValue; o_ = connectionsRemoved; do { oldValue = o_; newValue = (Action<IEnumerable<IConnectionEntry>>)Delegate.Combine(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref connectionsRemoved, newValue, oldValue); } while(o_ != oldValue); } remove { Action<IEnumerable<IConnectionEntry>> o_, oldValue, newValue; o_ = connectionsRemoved; do { oldValue = o_; newValue = (Action<IEnumerable<IConnectionEntry>>)Delegate.Remove(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref connectionsRemoved, newValue, oldValue); } while(o_ != oldValue); } }
public ObstructionTracker(IGroupNode2 group, IAnalyzer analyzer) {
this.zone = analyzer.Analyze(group);
(zone).Geometry.LayoutChanged += this.OnGeometryChanged;
// The initial build raises no ConnectionsAdded.
this.Rebuild();
}
private void Rebuild() {
this.connections = new List<PolylineVertex>();
foreach (GraphEdge edge in (zone).Geometry.GetConnections()) {
this.AddConnection(edge);
}
}
private void AddConnection(GraphEdge edge) {
PolylineVertex vertex = new PolylineVertex();
ObstructionTracker.Apply(vertex, edge);
this.connections.Add(vertex);
}
/// <summary>
/// Example: with 5 entries and 3 edges, entries 0 to 2 are refilled, entries 3 and 4 are removed
/// and reported, and an empty add is raised. With 3 entries and 5 edges, entries 0 to 2 are
/// refilled and two new entries are reported as added.
/// </summary>
private void OnGeometryChanged() {
this.UpdateExisting((zone).Geometry.Edges);
this.RemoveFrom((zone).Geometry.Edges.Count());
this.AddMissing((zone).Geometry.Edges);
}
/// <summary>
/// Each property assignment on the vertex raises its Disconnected event, so one call raises it five
/// times.
/// </summary>
private static void Apply(PolylineVertex vertex, GraphEdge edge) {
(vertex).Target = new Point2D((edge).Start.ControlX, (edge).Start.ControlY);
(vertex).StartValue = (edge).Start.Store;
(vertex).EndValue = (edge).End.Store;
(vertex).SourceData = (edge).Start;
(vertex).TargetData = (edge).End;
}
private void UpdateExisting(List<GraphEdge> edges) {
for (int index = 0; index < Math.Min(this.connections.Count, edges.Count); index++) {
ObstructionTracker.Apply(this.connections[index], edges[index]);
}
}
private void RemoveFrom(int count) {
if (this.connections.Count <= count) {
return ;
}
// The tail is copied before RemoveRange so the removed entries can still be passed to handlers.
List<PolylineVertex> removed = this.connections.Skip(count).Take(this.connections.Count - count).ToList();
this.connections.RemoveRange(count, this.connections.Count - count);
this.OnConnectionsRemoved(removed);
}
private void AddMissing(List<GraphEdge> edges) {
int previousCount = this.connections.Count;
for (int index = this.connections.Count; index < edges.Count; index++) {
this.AddConnection(edges[index]);
}
// Raised even when nothing was appended. The argument is a lazy Skip over the live list, so a
// handler that enumerates it later sees the list as it is at that time.
this.OnConnectionsAdded((this.connections.Skip(previousCount)));
}
private void OnConnectionsRemoved(IEnumerable<IConnectionEntry> entries) {
if ((connectionsRemoved != null)) {
this.connectionsRemoved(entries);
}
}
private void OnConnectionsAdded(IEnumerable<IConnectionEntry> entries) {
if ((connectionsAdded != null)) {
this.connectionsAdded(entries);
}
}
public void Dispose() {
(zone).Geometry.LayoutChanged -= this.OnGeometryChanged;
}
}
}
