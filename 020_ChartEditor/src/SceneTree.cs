/*
 * Mirrors a tree of chart elements as layout nodes indexed by id and grouped by depth, and decides
 * which labels are shown so that labels at one depth do not overlap. Nodes come in through
 * AddNodes or child-added events and go out through RemoveIds or child-removed events. Each
 * registered element's change events are routed to handlers that update its layout node. Every
 * change that can move labels ends in UpdateDepth for the affected depths, which ranks labels by
 * priority and greedily keeps those clear of the ones already kept, and Changed then notifies
 * listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using s4dtg;
using Geometry;
using App.Printing;
using EditState = S4.Core.ObjectId;
using SceneNode = s4dtg.IChartElement;

namespace ChartEditor
{
    /// <summary>
    /// A foreach loop uses the generic enumerator, whose walking order GroupByDepth chooses; the
    /// non-generic enumerator throws.
    /// </summary>
    public class SceneTree : IEnumerable<LayoutNode>, IDisposable
    {
        /// <summary>
        /// Each element in the tree, whether a root or a descendant, has its own entry, keyed by
        /// its Id and paired with the layout node built for it.
        /// </summary>
        private readonly Dictionary<EditState, Tuple<SceneNode, LayoutNode>> entries = new Dictionary<EditState, Tuple<SceneNode, LayoutNode>>();
        /// <summary>
        /// These are the same set instances as in depthGroups, so one Add or Remove updates both
        /// maps. An emptied depth is dropped from both.
        /// </summary>
        private readonly Dictionary<int, HashSet<LayoutNode>> nodesByDepth = new Dictionary<int, HashSet<LayoutNode>>();
        private readonly IBoundsProvider boundsProvider;
        private SortedSet<int> depths = new SortedSet<int>();
        private bool groupByDepth;
        private readonly SortedList<int, HashSet<LayoutNode>> depthGroups = new SortedList<int, HashSet<LayoutNode>>();

        /// <summary>
        /// When depths is given, it is copied into a sorted set, which drops repeats. The bounds
        /// provider is handed to every layout node created later.
        /// </summary>
        public SceneTree(
            IBoundsProvider boundsProvider,
            bool groupByDepth = true,
            IEnumerable<int> depths = null)
        {
            GroupByDepth = groupByDepth;
            if (depths != null)
            {
                Depths = new SortedSet<int>(depths);
            }

            this.boundsProvider = boundsProvider;
        }

        /// <summary>
        /// Only detaches this tree's handlers from every registered element. Entries and depth
        /// groups stay filled.
        /// </summary>
        public void Dispose()
        {
            foreach (var entry in entries)
            {
                SceneNode node = entry.Value.Item1;
                this.Unsubscribe(node);
            }
        }

        public IEnumerator<LayoutNode> GetEnumerator()
        {
            if (GroupByDepth)
            {
                return new NodeGroupEnumerator(this);
            }
            else
            {
                return new NodeEnumerator(this);
            }
        }

        /// <summary>
        /// Enumerating through the non-generic IEnumerable interface gets NotSupportedException.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new NotSupportedException();
        }

        public SortedSet<int> Depths
        {
            get
            {
                return depths;
            }
            private set
            {
                depths = value;
            }
        }

        public bool GroupByDepth
        {
            get
            {
                return groupByDepth;
            }
            set
            {
                groupByDepth = value;
            }
        }

        internal SortedList<int, HashSet<LayoutNode>> DepthGroups
        {
            get
            {
                return depthGroups;
            }
        }

        public event Action Changed;

        /// <summary>
        /// Each node is expanded into entries for itself and all its descendants, parents first.
        /// Depths are refreshed once each after all entries are in, and Changed fires only if
        /// something was added, so an empty input does nothing.
        /// </summary>
        public void AddNodes(
            IEnumerable<SceneNode> nodes)
        {
            var touchedDepths = new SortedSet<int>();
            var added = false;
            // If an Id is already registered, AddEntry throws. Entries added before it stay
            // registered, without a depth refresh or Changed.
            foreach (var entry in nodes.SelectMany(this.CreateEntriesFor))
            {
                this.AddEntry(entry);
                if (!touchedDepths.Contains(entry.Item1.Depth))
                {
                    touchedDepths.Add(entry.Item1.Depth);
                }
                added = true;
            }
            foreach (var depth in touchedDepths)
            {
                this.UpdateDepth(depth);
            }
            if (added)
            {
                EventRaiser.Raise(Changed);
            }
        }

        /// <summary>
        /// Each id stands for its whole subtree. ToList gathers all subtree ids while every entry
        /// still exists, because CollectIdsFor reads entries and would throw for an id removed
        /// earlier in the loop. Distinct stops a node that is listed both directly and under a
        /// listed parent from being removed twice, which RemoveEntry would reject.
        /// </summary>
        public void RemoveIds(
            IEnumerable<EditState> ids)
        {
            var touchedDepths = new SortedSet<int>();
            var removed = false;
            foreach (EditState id in ids.SelectMany(
                this.CollectIdsFor).Distinct().ToList())
            {
                if (!touchedDepths.Contains(entries[id].Item1.Depth))
                {
                    touchedDepths.Add(entries[id].Item1.Depth);
                }
                this.RemoveEntry(id);
                removed = true;
            }
            foreach (int depth in touchedDepths)
            {
                this.UpdateDepth(depth);
            }
            if (removed)
            {
                EventRaiser.Raise(Changed);
            }
        }

        /// <summary>
        /// Unlike the event handlers, this does not raise Changed.
        /// </summary>
        public void UpdateAll()
        {
            foreach (LayoutNode layoutNode in this)
            {
                layoutNode.RebuildPoints();
            }
            UpdateAllDepths();
        }

        /// <summary>
        /// A duplicate Id throws before any depth group or subscription changes. A depth's group is
        /// created in both maps on first use, and all seven element events are subscribed.
        /// </summary>
        private void AddEntry(Tuple<SceneNode, LayoutNode> entry)
        {
            var node = entry.Item1;
            var layoutNode = entry.Item2;
            if (!entries.ContainsKey(node.Id))
            {
                entries[node.Id] = entry;
            }
            else
            {
                throw new Exception(
                    "IVisuObj2D with Id " + entry.Item1.Id + " can't be added because it is allready present.");
            }
            if (!nodesByDepth.ContainsKey(layoutNode.Depth))
            {
                var group = new HashSet<LayoutNode>();
                group.Add(layoutNode);
                nodesByDepth.Add(layoutNode.Depth, group);
                this.DepthGroups.Add(layoutNode.Depth, group);
            }
            else
            {
                nodesByDepth[layoutNode.Depth].Add(layoutNode);
            }

            node.ChildrenAdded += this.OnChildrenAdded;
            node.ChildrenRemoved += OnChildrenRemoved;
            node.LayoutChanged += OnTransformChanged;
            node.VisibleChanged += OnEnabledChanged;
            node.AppearanceChanged += OnAppearanceChanged;
            node.DepthChanged += OnDepthChanged;
            node.ContentChanged += OnContentChanged;
        }

        /// <summary>
        /// Undoes AddEntry. Removing the group of a depth once it is empty makes UpdateDepth skip
        /// that depth later. An unknown id throws.
        /// </summary>
        private void RemoveEntry(
            EditState id)
        {
            if (!entries.ContainsKey(id))
            {
                throw new Exception(
                    string.Format("IVisuObj2D with Id {0} can't be removed because it is not present.", id));
            }

            SceneNode node = entries[id].Item1;
            LayoutNode layoutNode = entries[id].Item2;
            // The group is found by the layout node's depth, the key it was filed under, not by
            // the element's current depth.
            int depth = layoutNode.Depth;
            HashSet<LayoutNode> group = nodesByDepth[depth];
            entries.Remove(id);
            group.Remove(layoutNode);
            if (group.Count == 0)
            {
                nodesByDepth.Remove(depth);
                DepthGroups.Remove(depth);
            }
            layoutNode.DetachFromParent();
            this.Unsubscribe(node);
        }

        private void Unsubscribe(SceneNode node)
        {
            node.ChildrenAdded -= this.OnChildrenAdded;
            node.ChildrenRemoved -= OnChildrenRemoved;
            node.LayoutChanged -= OnTransformChanged;
            node.VisibleChanged -= OnEnabledChanged;
            node.AppearanceChanged -= OnAppearanceChanged;
            node.DepthChanged -= OnDepthChanged;
            node.ContentChanged -= OnContentChanged;
        }

        /// <summary>
        /// Depth-first preorder, in which each child's layout node gets its parent's new layout
        /// node. Example: root R with children A and B, where A has child C, yields R, A, C, B.
        /// </summary>
        private List<Tuple<SceneNode, LayoutNode>> CreateEntries(
            SceneNode node,
            List<Tuple<SceneNode, LayoutNode>> result = null,
            LayoutNode parent = null)
        {
            if (result == null)
            {
                result = new List<Tuple<SceneNode, LayoutNode>>();
            }
            var layoutNode = new LayoutNode(node, boundsProvider, parent);
            var entry = new Tuple<SceneNode, LayoutNode>(node, layoutNode);
            result.Add(entry);
            foreach (SceneNode child in node.Children)
            {
                this.CreateEntries(child, result, layoutNode);
            }
            return result;
        }

        /// <summary>
        /// Same preorder walk as CreateEntries, but it reads the live element tree and returns only
        /// ids.
        /// </summary>
        private static List<EditState> CollectIds(SceneNode node, List<EditState> ids = null)
        {
            if (ids == null)
            {
                ids = new List<EditState>();
            }
            ids.Add(node.Id);
            foreach (SceneNode child in node.Children)
            {
                CollectIds(child, ids);
            }
            return ids;
        }

        /// <summary>
        /// The new children hang under the layout node already registered for node, so an
        /// unregistered node makes the lookup throw. Changed fires even when children is empty.
        /// </summary>
        private void OnChildrenAdded(SceneNode node, ICollection<SceneNode> children)
        {
            var touchedDepths = new SortedSet<int>();
            foreach (var entry in children.SelectMany(
                child => this.CreateEntries(child, new List<Tuple<SceneNode, LayoutNode>>(), entries[node.Id].Item2)))
            {
                this.AddEntry(entry);
                if (!touchedDepths.Contains(entry.Item1.Depth))
                {
                    touchedDepths.Add(entry.Item1.Depth);
                }
            }
            foreach (int depth in touchedDepths)
            {
                this.UpdateDepth(depth);
            }
            EventRaiser.Raise(Changed);
        }

        /// <summary>
        /// Each removed child goes together with its descendants as they are in the element tree at
        /// event time. Each such id must still be registered.
        /// </summary>
        private void OnChildrenRemoved(SceneNode node, ICollection<SceneNode> children)
        {
            var touchedDepths = new SortedSet<int>();
            foreach (EditState id in children.SelectMany(child => CollectIds(child)))
            {
                int depth = entries[id].Item1.Depth;
                if (!touchedDepths.Contains(depth))
                {
                    touchedDepths.Add(depth);
                }
                this.RemoveEntry(id);
            }
            foreach (int touchedDepth in touchedDepths)
            {
                this.UpdateDepth(touchedDepth);
            }
            EventRaiser.Raise(Changed);
        }

        /// <summary>
        /// Only the node's own transform is recomputed, but points are rebuilt for its whole
        /// subtree. Every depth used in the subtree is refreshed.
        /// </summary>
        private void OnTransformChanged(SceneNode node)
        {
            entries[node.Id].Item2.RecomputeTransform();
            // A sorted set ignores repeats, so each depth is refreshed once.
            var touchedDepths = new SortedSet<int>();
            foreach (EditState id in CollectIds(node))
            {
                entries[id].Item2.RebuildPoints();
                touchedDepths.Add(entries[id].Item1.Depth);
            }
            foreach (int depth in touchedDepths)
            {
                this.UpdateDepth(depth);
            }
            EventRaiser.Raise(Changed);
        }

        /// <summary>
        /// Labels are re-placed only at this element's own depth, not at the depths of its
        /// descendants.
        /// </summary>
        private void OnEnabledChanged(SceneNode node)
        {
            entries[node.Id].Item2.RecomputeEnabled();
            this.UpdateDepth(node.Depth);
            EventRaiser.Raise(Changed);
        }

        /// <summary>
        /// Needs no layout or placement work, only notification.
        /// </summary>
        private void OnAppearanceChanged(SceneNode node)
        {
            EventRaiser.Raise(Changed);
        }

        /// <summary>
        /// The old depth comes from the layout node, read before RefreshDepth, and the new depth
        /// comes from the element. Example: a node that moves from depth 2 to depth 5 and was alone
        /// at depth 2 removes group 2, so UpdateDepth(2) returns at once and only depth 5 is
        /// re-placed.
        /// </summary>
        private void OnDepthChanged(SceneNode node)
        {
            Tuple<SceneNode, LayoutNode> entry = entries[node.Id];
            int newDepth = entry.Item1.Depth;
            int oldDepth = entry.Item2.Depth;
            entry.Item2.RefreshDepth();
            HashSet<LayoutNode> oldGroup = nodesByDepth[oldDepth];
            oldGroup.Remove(entry.Item2);
            if (oldGroup.Count == 0)
            {
                nodesByDepth.Remove(oldDepth);
                this.DepthGroups.Remove(oldDepth);
            }
            if (nodesByDepth.ContainsKey(newDepth))
            {
                nodesByDepth[newDepth].Add(entry.Item2);
            }
            else
            {
                var newGroup = new HashSet<LayoutNode>();
                newGroup.Add(entry.Item2);
                nodesByDepth.Add(newDepth, newGroup);
                this.DepthGroups.Add(newDepth, newGroup);
            }
            this.UpdateDepth(oldDepth);
            this.UpdateDepth(newDepth);
            EventRaiser.Raise(Changed);
        }

        private void OnContentChanged(SceneNode node)
        {
            entries[node.Id].Item2.RebuildAll();
            this.UpdateDepth(node.Depth);
            EventRaiser.Raise(Changed);
        }

        private void UpdateAllDepths()
        {
            foreach (int depth in this.DepthGroups.Keys)
            {
                this.UpdateDepth(depth);
            }
        }

        /// <summary>
        /// A depth with no group, such as one emptied by a removal or a depth move, returns early.
        /// </summary>
        private void UpdateDepth(int depth)
        {
            if (!nodesByDepth.ContainsKey(depth))
            {
                return;
            }
            var layers = GroupByLayer(depth);
            this.ResolveOverlaps(layers);
        }

        /// <summary>
        /// Pairs every label of every closed layout node with its index and buckets the pairs by
        /// negated Priority, so the ascending dictionary yields the highest priority first.
        /// Example: priorities 5 and 2 become keys -5 and -2, so priority-5 labels go first. Labels
        /// of nodes that are not closed are left out and keep their flags.
        /// </summary>
        private SortedDictionary<int, HashSet<Tuple<LayoutNode, int>>> GroupByLayer(int depth)
        {
            var group = nodesByDepth[depth];
            var layers = new SortedDictionary<int, HashSet<Tuple<LayoutNode, int>>>();
            foreach (LayoutNode layoutNode in group.Where(
                candidate => candidate.IsClosed))
            {
                foreach (Pair<ILabel, int> layer in layoutNode.Labels.Select((reference, index) => new Pair<ILabel, int>(reference, index)))
                {
                    ILabel layerRef = layer.First;
                    if (layers.ContainsKey(-layerRef.Priority))
                    {
                        layers[-layerRef.Priority].Add(new Tuple<LayoutNode, int>(layoutNode, layer.Second));
                    }
                    else
                    {
                        var items = new HashSet<Tuple<LayoutNode, int>>();
                        items.Add(new Tuple<LayoutNode, int>(layoutNode, layer.Second));
                        layers.Add(-layerRef.Priority, items);
                    }
                }
            }
            return layers;
        }

        /// <summary>
        /// Greedy placement: a label is shown only if it has bounds and is clear of every label
        /// already shown at this depth, and a shown label blocks later ones. Within one priority,
        /// HashSet enumeration order decides which of two overlapping labels wins.
        /// </summary>
        private void ResolveOverlaps(SortedDictionary<int, HashSet<Tuple<LayoutNode, int>>> layers)
        {
            var placed = new HashSet<Tuple<LayoutNode, int>>();
            foreach (KeyValuePair<int, HashSet<Tuple<LayoutNode, int>>> layer in layers)
            {
                foreach (var item in layer.Value)
                {
                    BoundingBox? bounds = item.Item1.LabelBounds[item.Item2];
                    var visible = bounds != null && IsClearOfAll(placed, bounds.Value);
                    if (visible)
                    {
                        placed.Add(item);
                    }
                    // Hidden labels are flagged too, so a label shown before is hidden now if it
                    // collides.
                    item.Item1.SetFlag(visible, item.Item2);
                }
            }
        }

        /// <summary>
        /// Returns true for an empty set. Items are added to placed only with non-null bounds, so
        /// .Value always has a value here.
        /// </summary>
        private static bool IsClearOfAll(HashSet<Tuple<LayoutNode, int>> placed, BoundingBox bounds)
        {
            bool clear = true;
            foreach (var item in placed)
            {
                BoundingBox? placedBounds = item.Item1.LabelBounds[item.Item2];
                clear = clear && IsClear(bounds, placedBounds.Value);
            }
            return clear;
        }

        /// <summary>
        /// Boxes are clear when they are apart on X or on Y, and touching edges count as apart.
        /// Example: with first (0,0)-(10,10), second (10,3)-(20,8) is clear since 10 &gt;= 10,
        /// while second (5,5)-(15,15) fails all four tests.
        /// </summary>
        private static bool IsClear(BoundingBox first, BoundingBox second)
        {
            var rightOf = second.Min.X >= first.Max.X;
            var leftOf = second.Max.X <= first.Min.X;
            var above = second.Min.Y >= first.Max.Y;
            var below = second.Max.Y <= first.Min.Y;

            var apartX = rightOf || leftOf;
            var apartY = above || below;

            return apartX || apartY;
        }

        private IEnumerable<Tuple<SceneNode, LayoutNode>> CreateEntriesFor(SceneNode node)
        {
            return this.CreateEntries(node);
        }

        /// <summary>
        /// An unregistered id throws in the entries lookup.
        /// </summary>
        private IEnumerable<EditState> CollectIdsFor(EditState id)
        {
            return CollectIds(entries[id].Item1);
        }
    }
}
