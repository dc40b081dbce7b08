/*
 * Keeps an ordered list of shape models (areas) for an audience zone, reads and writes them by
 * index in a value store, and derives a list of graph edges at the points where the side-view
 * segments of two areas cross. Every area that joins the list is subscribed to its Removing and
 * Changed events, so any area change rebuilds the edges. Adding or removing an area recomputes
 * CanDelete on every area and then rebuilds the edges. A rebuild raises ConnectionsChanged only
 * when the set of connected pairs differs, and raises LayoutChanged every time. Hit testing and
 * GetOtherAreas work on sorted copies, so the stored order that Save and CollectPaths depend on is
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using S4.Core;
using Geometry;
using System.Drawing.Drawing2D;
using Persistence2;
using System.Linq;
using System.ComponentModel;
using BRASATRA.Focus.Model;

namespace Licensing
{
    /// <summary>
    /// Load does nothing, so a saved layout is restored only through the store constructor.
    /// </summary>
    class AreaCollection : Persistence2.IPersistable
    {
        public enum DisplayMode : int
        {
            /// <summary>
            /// Whole area should be included in the calculations
            /// </summary>
            WholeArea,
            /// <summary>
            /// Select angle range
            /// </summary>
            AngleRange,
        }
        
        /// <summary>
        /// Must be non-null before RebuildConnections runs, because the rebuild compares against
        /// its Count; the (zone, x, z) constructor depends on this initializer, since AddNamedArea
        /// rebuilds before the constructor assigns its own list. RebuildConnections replaces the
        /// list as a whole, and GetConnections and Edges return it by reference.
        /// </summary>
        private List<GraphEdge> connections = new List<GraphEdge>();
        /// <summary>
        /// Stored order matters: Save writes area i to index i, and CollectPaths and BuildItems
        /// return results in this order. The list constructor adopts the caller's list itself
        /// rather than a copy.
        /// </summary>
        private readonly List<IShapeModel> areas;
        /// <summary>
        /// Raised only by AddNamedArea, before the name is formatted, so the first generated name
        /// uses 1. It is not read from the store and does not go down when areas are removed.
        /// </summary>
        private int areaCounter;
        /// <summary>
        /// These four fields back the events below; they stay null until something subscribes, and
        /// each Raise method checks for null first.
        /// </summary>
        private EventHandler changedHandler;
        private ItemSelectedHandler areaChangedHandler;
        private ItemRemovedHandler connectionsChangedHandler;
        private Action layoutChangedHandler;
        public AreaCollection(Persistence2.IValueStore store, string path, AudienceZone zone)
        {
            // Each area is attached before it is added, so Changed events from the area rebuild
            // connections from the start. No handlers can be subscribed during construction, so
            // the rebuild below raises no events.
            areas = new List<IShapeModel>();

            // Without an AreaCount key the collection starts empty. With the key, a missing value
            // defaults to 1, and area i is read from "path.Area[i]", the same keys Save
            // writes.
            if (store.Exists(path + ".AreaCount"))
            {
                int areasCount = store.GetValue(path + ".AreaCount", 1);
                SoundSourceFactory areaBuilder = new SoundSourceFactory();
                for (int i = 0; i < areasCount; i++)
                {
                    IShapeModel aa = areaBuilder.Create(store, path + ".Area[" + i.ToString() + "]", zone);
                    Attach(aa);
                    areas.Add(aa);
                }
            }

            connections = new List<GraphEdge>();
            // After the areas are loaded, the edges are built from the empty list, then CanDelete
            // is set on all of them.
            RebuildConnections();
            UpdateCanDelete();
        }
        public AreaCollection(List<IShapeModel> lst)
        {
            // CanDelete is not recomputed here, unlike the store constructor, so each area keeps
            // the value it already had.
            areas = lst;

            foreach (IShapeModel aa in areas)
            {
                Attach(aa);
            }
            connections = new List<GraphEdge>();
            RebuildConnections();
        }
        public AreaCollection(AudienceZone zone, double x, double z)
        {
            areas = new List<IShapeModel>();
            // The single area starts with start and end values of 0.0, Anchor.Start and automatic
            // angles, and takes the first generated name.
            AddNamedArea(zone, x, z, 0.0, 0.0, Anchor.Start, true);
            connections = new List<GraphEdge>();
            RebuildConnections();            
        }
        /// <summary>
        /// Returns the count of the areas in the layout.
        /// </summary>
        public int AreaCount
        {
            get { return areas.Count; }
        }
        /// <summary>
        /// Returns the list of areas in the layout.
        /// </summary>
        public List<IShapeModel> Areas
        {
            get { return areas; }
        }
        /// <summary>
        /// Returns the limit of the layout. Limit is defined as the longest distance an area reaches along the horizontal axis.
        /// </summary>
        public double Limit
        {
            get
            {
                // An empty layout gives 0, and the result is never below 0. For example, end
                // distances of 12 and 30 give 30.
                double ac = 0;
                foreach (IShapeModel aa in areas)
                {
                    if (aa.EndDistance > ac)
                        ac = aa.EndDistance;
                }
                return ac;
            }
        }

        /// <summary>
        /// Subscription works without locks: the current delegate is read, the combined delegate is
        /// built, and the field is swapped only if it still holds the value that was read;
        /// otherwise the loop retries. The other three events use the same pattern.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                EventHandler handler = changedHandler;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref changedHandler, value2, assumed);
                }
                while ((object)handler != assumed);
            }
            remove
            {
                EventHandler handler = changedHandler;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref changedHandler, value2, assumed);
                }
                while ((object)handler != assumed);
            }
        }
        public event ItemSelectedHandler AreaChanged
        {
            add
            {
                ItemSelectedHandler handler = areaChangedHandler;
                ItemSelectedHandler assumed;
                do
                {
                    assumed = handler;
                    ItemSelectedHandler value2 = (ItemSelectedHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref areaChangedHandler, value2, assumed);
                }
                while ((object)handler != assumed);
            }
            remove
            {
                ItemSelectedHandler handler = areaChangedHandler;
                ItemSelectedHandler assumed;
                do
                {
                    assumed = handler;
                    ItemSelectedHandler value2 = (ItemSelectedHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref areaChangedHandler, value2, assumed);
                }
                while ((object)handler != assumed);
            }
        }
        public event ItemRemovedHandler ConnectionsChanged
        {
            add
            {
                ItemRemovedHandler handler = connectionsChangedHandler;
                ItemRemovedHandler assumed;
                do
                {
                    assumed = handler;
                    ItemRemovedHandler value2 = (ItemRemovedHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref connectionsChangedHandler, value2, assumed);
                }
                while ((object)handler != assumed);
            }
            remove
            {
                ItemRemovedHandler handler = connectionsChangedHandler;
                ItemRemovedHandler assumed;
                do
                {
                    assumed = handler;
                    ItemRemovedHandler value2 = (ItemRemovedHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref connectionsChangedHandler, value2, assumed);
                }
                while ((object)handler != assumed);
            }
        }

        /// <summary>
        /// Called when project is changed.
        /// </summary>
        public bool ApplyChange(AudienceZone zone, ProjectChangedStage stage)
        {
            bool result = false;
            foreach (var item in areas)
            {
                // The non-short-circuit | makes sure every area's ApplyChange runs even after one
                // has returned true. The result is true if any area reported true, and false for
                // an empty layout.
                result = item.ApplyChange(zone, stage) | result;
            }            
            return result;
        }

        /// <summary>
        /// Creates an area for this layout with a generated name.
        /// </summary>
        public void AddNamedArea(AudienceZone zone, double x, double z, double startValue, double endValue, Anchor anchor, bool autoAngles)
        {
            areaCounter++;
            this.AddArea(zone, string.Format(BRASATRA.Focus.Strings.DefaultNameAudienceAreaX, areaCounter), x, z, startValue, endValue, anchor, autoAngles);
        }
        
        /// <summary>
        /// Creates an area for this layout.
        /// </summary>
        public IShapeModel AddArea(AudienceZone zone, string name, double x, double z, double startValue, double endValue, Anchor anchor, bool autoAngles)
        {
            Licensing.SoundSourceFactory areaBuilder = new Licensing.SoundSourceFactory();

            Licensing.IShapeModel aa = areaBuilder.Create(zone, name, x, z, startValue, endValue, anchor, autoAngles);

            // The order is attach, add, CanDelete update, rebuild (which may raise
            // ConnectionsChanged and LayoutChanged), and then Changed, so Changed handlers see the
            // new edges.
            Attach(aa);
            areas.Add(aa);
            UpdateCanDelete();
            RebuildConnections();
            RaiseChanged();

            return aa;
        }
        /// <summary>
        /// Creates a duplicate of this layout with cloned areas for every area in this layout
        /// </summary>
        public AreaCollection Transform(AudienceZone zone)
        {
            List<IShapeModel> lst = new List<IShapeModel>();
            IShapeModel ab = null;

            // The originals are left unchanged. The new collection is returned and is not assigned
            // to the zone, unlike TransformAndLink.
            foreach (IShapeModel aa in areas)
            {
                ab = aa.Clone(zone);
                lst.Add(ab);
            }

            AreaCollection result = new AreaCollection(lst);

            return result;
        }
        /// <summary>
        /// Duplicates the layout into the zone. Every group that contains an original area 
        /// also records the identifier of its copy.
        /// </summary>
        public void TransformAndLink(AudienceZone zone, List<AudienceAreaGroup> groups)
        {
            List<IShapeModel> lst = new List<IShapeModel>();
            IShapeModel ab = null;

            foreach (IShapeModel aa in areas)
            {
                ab = aa.Clone(zone);

                // A clone's Identifier is appended to every group that holds its original, so an
                // area in two groups puts its copy into both.
                foreach (AudienceAreaGroup lensData in groups)
                {
                    if (lensData.ContainsItem(aa) == true)
                    {
                        lensData.Guids.Add(ab.Identifier);
                    }
                }
                lst.Add(ab);
            }

            // The zone's geometry is replaced by the cloned layout. Groups have already been
            // updated at this point, so they refer to the new areas.
            zone.Geometry = new AreaCollection(lst);
        }
        /// <summary>
        /// Duplicates the layout.
        /// </summary>
        public void Transform2(AudienceZone zone)
        {
            // An empty group list makes this a plain clone-and-assign with no group linking.
            TransformAndLink(zone, new List<AudienceAreaGroup>());
        }

        /// <summary>
        /// Checks each area against zone.Thickness. With a thickness of 20, an area from 25 to 40
        /// is marked invalid and queued for removal, an area from 10 to 30 is clipped to 10 to 20,
        /// and an area from 5 to 15 stays valid.
        /// </summary>
        public void UpdateVisibility(AudienceZone zone, bool keepAreas)
        {
            List<IShapeModel> lst = new List<IShapeModel>();
            foreach (IShapeModel aa in areas)
            {
                if (aa.StartDistance >= zone.Thickness)
                {
                    aa.IsValid = false;
                    lst.Add(aa);
                }
                else if (aa.EndDistance >= zone.Thickness)
                {
                    // Metrics is read before EndDistance is clipped and written back afterwards,
                    // so it keeps its earlier value across the change.
                    Angle2 tc = aa.Metrics;
                    aa.EndDistance = zone.Thickness;
                    aa.Metrics = tc;
                    aa.IsValid = true;
                }
                else
                    aa.IsValid = true;
            }

            // Removal waits until after the loop because RemoveAreas changes the areas list, and
            // changing a List while it is being enumerated throws.
            if (!keepAreas)
                RemoveAreas(lst);
        }

        /// <summary>
        /// Return the area with the given index.
        /// </summary>        
        public IShapeModel GetArea(int index)
        {
            // An index outside 0 to AreaCount-1 throws from the List indexer.
            return areas[index];
        }
        /// <summary>
        /// Returns all paths of this layout. The paths are ordered in the same way as enumerating areas is.
        /// </summary>
        public List<GraphicsPath> CollectPaths(double offsetX, double offsetY, Angle2 rotation, AudienceZone zone, bool autoAngles)
        {
            List<GraphicsPath> paths = new List<GraphicsPath>();
            foreach (IShapeModel aa in areas)
            {
                // A single area can add several paths, so the result can hold more entries than
                // AreaCount.
                foreach (GraphicsPath path in aa.BuildPaths(offsetX, offsetY, rotation, zone, autoAngles))
                {
                    paths.Add(path);
                }
            }
            return paths;
        }
        /// <summary>
        /// Returns the sorted areas except the one held by the value holder or the point; that one is returned in the out parameter.
        /// </summary>
        public IEnumerable<IShapeModel> GetOtherAreas(IValueHolder3 holder, NumberedPoint point, out IShapeModel ownArea)
        {
            List<IShapeModel> result = new List<IShapeModel>();
            List<IShapeModel> lst = new List<IShapeModel>();
            ownArea = null;
            lst.AddRange(areas);
            // A sorted copy is used so the stored order of areas, which Save and
            // CollectPaths rely on, is not changed.
            lst.Sort(AreaComparer.Compare);

            foreach (IShapeModel aa in lst)
            {
                // Both tests compare references because of the object casts. point may be null,
                // but holder is read without a check. If more than one area matches, ownArea ends
                // up as the last match in sorted order.
                if ((holder.Value != (object)aa) && ((point == null) || (point.Model != (object)aa)))
                    result.Add(aa);
                else
                    ownArea = aa;
            }

            return result;
        }
        /// <summary>
        /// Resets every area in the layout.
        /// </summary>
        public void ResetAreas()
        {
            foreach (IShapeModel aa in areas)
            {
                aa.Reset();
            }
        }
        public List<Sample> BuildItems(ViewFlags2 flags, double resolution, bool includeAll, BackgroundWorker worker)
        {
            List<Sample> lst = new List<Sample>();
            foreach (IShapeModel aa in areas)
            {
                // Samples are concatenated in area order, and the worker is passed unchanged to
                // each area.
                lst.AddRange(aa.BuildItems(flags, resolution, includeAll, worker));
            }
            return lst;
        }

        public void Load(Persistence2.IValueStore store, string path)
        {
        }
        /// <summary>
        /// Writes the areas of this layout to the store.
        /// </summary>
        public void Save(Persistence2.IValueStore store, string path)
        {
            // The count is written first, and then each area under "path.Area[i]", which matches
            // what the store constructor reads. With the path "Z", the keys are "Z.AreaCount" and
            // "Z.Area[0]". Index keys above the count are not read back.
            store.SetValue(path + ".AreaCount", areas.Count);
            for (int i = 0; i < areas.Count; i++)
            {
                areas[i].Save(store, path + ".Area[" + i.ToString() + "]");
            }
        }
        public void Collapse()
        {
            if (AreaCount > 1)
            {
                // Areas are removed from the end until one is left. Each removal rebuilds
                // connections, but Changed is raised only once for the whole collapse.
                while (AreaCount > 1)
                {
                    RemoveArea(areas[AreaCount - 1]);
                }
                RaiseChanged();
            }
            if (AreaCount == 0)
                return;
            // The remaining area is stretched from 0 to 10000.0. An empty layout returns before
            // this step.
            areas[0].StartDistance = 0;
            areas[0].EndDistance = 10000.0;
        }
        public void RebuildConnections()
        {
            List<GraphEdge> lst = new List<GraphEdge>();
            for (int i = 0; i < areas.Count; i++)
            {
                for (int j = i + 1; j < areas.Count; j++)
                {
                    // Every unordered pair of areas is tested once (j starts at i + 1), so three
                    // areas give three tests and n areas give n*(n-1)/2. A NaN coordinate means
                    // the two segments do not meet. The segments are the areas' side-view lines,
                    // from the start to the end distance at their heights.
                    PointF pt = Geometry.IntersectSegments(
                        new PointF((float)areas[j].StartDistance, (float)areas[j].StartHeight), new PointF((float)areas[j].EndDistance, (float)areas[j].EndHeight),
                        new PointF((float)areas[i].StartDistance, (float)areas[i].StartHeight), new PointF((float)areas[i].EndDistance, (float)areas[i].EndHeight));
                    if (!double.IsNaN(pt.X) && !double.IsNaN(pt.Y))
                    {
                        lst.Add(new GraphEdge(areas[i], areas[j], pt));
                    }
                }
            }

            // There is a change if the counts differ, or if some new edge has no match in the old
            // list by ConnectsSameNodes. Intersection points are not compared. For example, two
            // old edges and two new edges count as a change only when one of the new edges has no
            // match.
            bool changed = false;
            if (connections.Count != lst.Count)
            {
                changed = true;
            }
            else
            { 
                foreach (GraphEdge aa in lst)
                {
                    bool found = false;
                    foreach (GraphEdge ab in connections)
                    {
                        if (aa.ConnectsSameNodes(ab) == true)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        changed = true;
                        break;
                    }
                }
            }
            // The new list is stored before the event, so handlers that call GetConnections see
            // the new edges.
            connections = lst;

            if (changed)
            {
                this.RaiseConnectionsChanged(this, new EdgeList(lst));
            }

            // LayoutChanged is raised on every rebuild, even when no pair changed.
            this.RaiseLayoutChanged();
        }

        private void RaiseLayoutChanged()
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot leave it null.
            Action handler = layoutChangedHandler;
            if (null != handler)
            {
                handler();
            }
        }

        public event Action LayoutChanged
        {
            add
            {
                Action handler = layoutChangedHandler;
                Action assumed;
                do
                {
                    assumed = handler;
                    Action value2 = (Action)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.layoutChangedHandler, value2, assumed);
                }
                while ((object)handler != assumed);
            }
            remove
            {
                Action handler = layoutChangedHandler;
                Action assumed;
                do
                {
                    assumed = handler;
                    Action value2 = (Action)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.layoutChangedHandler, value2, assumed);
                }
                while ((object)handler != assumed);
            }
        }

        public bool IsConnected(IShapeModel area)
        {
            // Only edges from the last rebuild are checked; an area is connected if it is either
            // end of any edge.
            foreach (GraphEdge aa in connections)
            {
                if (aa.Start == area || aa.End == area)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Get the list of intersection points between the areas of this layout.
        /// </summary>        
        public List<GraphEdge> GetConnections()
        {
            // Returns the live list, which the next rebuild replaces with a new list rather than
            // changing this one.
            return connections;
        }

        internal double GetMaxEdge()
        {
            // NaN values from areas are skipped. The result is NaN for an empty layout or when
            // every area returns NaN. For example, 3, NaN and 7 give 7.
            double result = double.NaN;

            foreach (IShapeModel aa in areas)
            {
                double val = aa.GetMaxEdge();
                if (!double.IsNaN(val))
                {
                    if (double.IsNaN(result) || (val > result))
                        result = val;
                }
            }

            return result;
        }
        internal double GetMinEdge()
        {
            // Works like GetMaxEdge but keeps the smallest value, so 3, NaN and 7 give 3.
            double result = double.NaN;

            foreach (IShapeModel aa in areas)
            {
                double val = aa.GetMinEdge();
                if (!double.IsNaN(val))
                {
                    if (double.IsNaN(result) || (val < result))
                        result = val;
                }
            }

            return result;
        }

        internal List<Sample> BuildItemsFor(double x1, double z1, double x2, double z2, ViewFlags2 flags, double resolution)
        {
            List<Sample> lst = new List<Sample>();
            foreach (IShapeModel area in areas)
            {
                // Results from each area are appended in stored order.
                lst.AddRange(area.BuildItemsFor(x1, z1, x2, z2, flags, resolution));
            }
            return lst;
        }
        
        private void RaiseConnectionsChanged(object sender, EdgeList edges)
        {
            if (this.connectionsChangedHandler != null)
            {
                this.connectionsChangedHandler(sender, edges);
            }
        }

        private void OnAreaChanged(object sender, AudienceAreaChangedEventArgs2 args)
        {
            // Every area change rebuilds the edges. Subscribers to AreaChanged are told only when
            // the ForwardedByAudienceZoneProfile bit is set in ChangeTypes.
            this.RebuildConnections();
            if ((args.ChangeTypes & AudienceAreaChangedTypes.ForwardedByAudienceZoneProfile) != AudienceAreaChangedTypes.None)
            {
                this.RaiseAreaChanged(sender, args);
            }
        }

        private void RaiseAreaChanged(object sender, AudienceAreaChangedEventArgs2 args)
        {
            if (this.areaChangedHandler != null)
            {
                this.areaChangedHandler(sender, args);
            }
        }

        private bool OnAreaRemoving(object sender, ItemWrapper wrapper)
        {
            // The last remaining area cannot be removed this way, and false is returned. False is
            // also returned when the sender is not in the list, so the area can tell whether it
            // was taken out.
            if (AreaCount > 1)
            {
                IShapeModel aa = sender as IShapeModel;
                if (RemoveArea(aa) == true)
                {
                    // Each RemoveReceiver call must take the point out of AttachedPoints, or this
                    // loop never ends.
                    while (aa.Receivers.Count > 0)
                    {
                        wrapper.Item.RemoveReceiver(aa.Receivers[0]);
                    }
                    RaiseChanged();
                    return true;
                }
            }
            return false;
        }
        private void Attach(IShapeModel area)
        {
            // Every area in the list is subscribed to both events, and RemoveArea calls Detach, so
            // a removed area no longer triggers rebuilds or removals here.
            area.Removing += this.OnAreaRemoving;
            area.Changed += this.OnAreaChanged;
        }

        private void Detach(IShapeModel area)
        {
            area.Removing -= this.OnAreaRemoving;
            area.Changed -= this.OnAreaChanged;
        }
        private void RaiseChanged()
        {
            if (changedHandler != null)
            {
                // The sender is always the collection, not the area that changed.
                changedHandler(this, new EventArgs());
            }
        }

        private bool RemoveArea(IShapeModel area)
        {
            // A missing area returns false with nothing done. A successful removal raises only
            // what the rebuild raises; Changed is left to the caller.
            if (areas.Remove(area) == true)
            {
                Detach(area);
                UpdateCanDelete();
                RebuildConnections();
                return true;
            }
            return false;
        }

        private void RemoveAreas(List<IShapeModel> toRemove)
        {
            bool changed = false;
            foreach (IShapeModel aa in toRemove)
            {
                bool removed = RemoveArea(aa);
                changed |= removed;
                if (changed)
                {
                    // This loop ends only if each RaiseDragged call takes the receiver out of
                    // aa.Receivers, as with the loop in OnAreaRemoving.
                    while (aa.Receivers.Count > 0)
                    {
                        aa.Receivers[0].RaiseDragged(this, new ItemHolder(aa.Receivers[0]));
                    }
                    RaiseChanged();
                }
            }
        }

        /// <summary>
        /// Sets CanDelete for all areas in the layout.
        /// </summary>
        private void UpdateCanDelete()
        {
            // With two areas every area gets true, and with one it gets false, which matches the
            // refusal in OnAreaRemoving.
            bool canDelete = (areas.Count > 1);
            foreach (IShapeModel aa in areas)
            {
                aa.CanDelete = canDelete;
            }
        }
        /// <summary>
        /// Returns the topmost area that contains the point.
        /// </summary>
        internal IShapeModel HitTest(PointF point, bool autoAngles, AudienceZone zone)
        {
            List<IShapeModel> lst = new List<IShapeModel>();
            lst.AddRange(areas);
            // Sorting ascending and then reversing makes the area that comes last in comparer
            // order the first one tested. The first area that contains the point wins, and null
            // means none contains it.
            lst.Sort(AreaComparer.Compare);
            lst.Reverse();

            foreach (IShapeModel aa in lst)
            {
                if (aa.Contains(point.X, point.Y) == true)
                    return aa;
            }

            return null;
        }
        /// <summary>
        /// Returns the area that contains the point and whose angle there differs least from the given angle.
        /// </summary>
        internal IShapeModel HitTestNearest(PointF point, double angle, AudienceZone zone)
        {
            List<IShapeModel> lst = new List<IShapeModel>();
            lst.AddRange(areas);

            double maxLimit = double.NaN;
            IShapeModel result = null;

            foreach (IShapeModel aa in lst)
            {
                if (aa.Contains(point.X, point.Y) == true)
                {
                    // Among the areas that contain the point, the one whose GetHeight is closest
                    // to angle wins. With an angle of 10 and heights of 8 and 13, the differences
                    // are 2 and 3, so the first area is chosen. The strict < keeps the earlier
                    // area in stored order on a tie.
                    double val = Math.Abs(aa.GetHeight(point.X, point.Y, true) - angle);
                    if (double.IsNaN(maxLimit) || (val < maxLimit))
                    {
                        maxLimit = val;
                        result = aa;
                    }
                }
            }
                        
            return result;
        }

        /// <summary>
        /// Applies a new value at the given anchor to all the areas in this layout.
        /// </summary>
        internal void ApplyAdjustment(Anchor anchor, double value)
        {
            foreach (IShapeModel aa in areas)
            {
                // Each area receives the same anchor and value, in stored order.
                aa.ApplyAdjustment(anchor, value);
            }
        }

        public List<GraphEdge> Edges
        {
            // The same live list that GetConnections returns.
            get { return connections; }
        }
    }
}
