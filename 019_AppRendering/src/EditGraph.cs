/*
 * Keeps a flat index of every node in the registered trees, each paired with a zone built in the
 * same parent-child shape, and answers hit tests against those zones. Trees enter through AddTree
 * and leave through RemoveTree. After that the graph follows each node's own events: child
 * additions and removals register or unregister whole subtrees, and tool, enabled and update
 * events refresh the node's zone. PickAt asks every zone for targets at a point under the current
 * scale and keeps the deepest allowed one.
 */
namespace s4dtd
{
    #region Using Directives

    using S4.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    internal class EditGraph : IEditEngine
    {
        #region Declarations

        /// <summary>
        /// One entry per registered node, not per tree, so a tree of four nodes adds four keys.
        /// Keys are node ids, so an id can appear only once across all trees.
        /// </summary>
        private readonly Dictionary<ObjectId, Tuple<IGridNode, ZoneNode>> nodes = new Dictionary<ObjectId, Tuple<IGridNode, ZoneNode>>();
        private Action<ObjectId> objectChanged;
        /// <summary>
        /// Scale passed to every zone's FindZones; it stays 1 until SetScale is called.
        /// </summary>
        private Double scaleX = 1;
        private Double scaleY = 1;

        #endregion

        #region Private Methods

        /// <summary>
        /// Walks the tree depth-first, parent before children, giving each zone its parent's zone
        /// so the zones mirror the tree. For root A with children B and C, and D under B, the list
        /// is A, B, D, C. The optional parameters only carry the list and the parent through the
        /// recursion.
        /// </summary>
        private static List<Tuple<IGridNode, ZoneNode>> BuildZones(IGridNode node, List<Tuple<IGridNode, ZoneNode>> result = null, ZoneNode parent = null)
        {
            if (result == null)
            {
                result = new List<Tuple<IGridNode, ZoneNode>>();
            }

            ZoneNode zone = new ZoneNode(node, parent);

            Tuple<IGridNode, ZoneNode> entry = new Tuple<IGridNode, ZoneNode>(node, zone);

            result.Add(entry);

            foreach (IGridNode child in node.Children)
            {
                BuildZones(child, result, zone);
            }

            return result;
        }

        /// <summary>
        /// Gathers the ids of a node and all its descendants in the same order as BuildZones; for
        /// the tree A(B(D), C) that is A, B, D, C.
        /// </summary>
        private static List<ObjectId> CollectIds(IGridNode node, List<ObjectId> result = null)
        {
            if (result == null)
            {
                result = new List<ObjectId>();
            }

            result.Add(node.Id);

            foreach (IGridNode child in node.Children)
            {
                CollectIds(child, result);
            }

            return result;
        }

        /// <summary>
        /// Tests every registered zone, whatever tree it belongs to, and keeps those reporting at
        /// least one target. Each hit carries all the targets that zone found, keyed by id, in the
        /// dictionary's enumeration order.
        /// </summary>
        private List<Tuple<IGridNode, Dictionary<ObjectId, ICellBehavior>>> FindHits(Point2D point)
        {
            List<Tuple<IGridNode, Dictionary<ObjectId, ICellBehavior>>> hits = new List<Tuple<IGridNode, Dictionary<ObjectId, ICellBehavior>>>();

            foreach (Tuple<IGridNode, ZoneNode> entry in this.nodes.Values)
            {
                Dictionary<ObjectId, ICellBehavior> zones = entry.Item2.FindZones(point, this.scaleX, this.scaleY);

                if (zones.Count > 0)
                {
                    Tuple<IGridNode, Dictionary<ObjectId, ICellBehavior>> hit = new Tuple<IGridNode, Dictionary<ObjectId, ICellBehavior>>(entry.Item1, zones);

                    hits.Add(hit);
                }
            }

            return hits;
        }

        private void Register(Tuple<IGridNode, ZoneNode> entry)
        {
            // The check runs before any subscription, so a rejected node gets no handlers. Entries
            // registered earlier in the same batch stay registered.
            if (this.nodes.ContainsKey(entry.Item1.Id))
            {
                throw new Exception("IEditObj2D with Id " + entry.Item1.Id + " can't be added because it is allready present.");
            }

            entry.Item1.ToolsChanged += this.OnNodeMoving;
            entry.Item1.EnabledChanged += OnNodeMoved;
            entry.Item1.Updated += OnNodeResized;

            entry.Item1.ChildrenAdded += this.OnChildrenAdded;
            entry.Item1.ChildrenRemoved += OnChildrenRemoved;

            this.nodes.Add(entry.Item1.Id, entry);
        }

        private void Unregister(ObjectId id)
        {
            if (!this.nodes.ContainsKey(id))
            {
                throw new Exception("IEditObj2D with Id " + id + " can't be removed because it is not present.");
            }

            // The zone is detached first, then the node's handlers are dropped and the entry is
            // removed. ObjectChanged is raised last, once the id is gone.
            this.nodes[id].Item2.Detach();

            IGridNode node = this.nodes[id].Item1;

            node.ToolsChanged -= this.OnNodeMoving;
            node.EnabledChanged -= OnNodeMoved;
            node.Updated -= OnNodeResized;

            node.ChildrenAdded -= this.OnChildrenAdded;
            node.ChildrenRemoved -= OnChildrenRemoved;

            this.nodes.Remove(id);

            RaiseObjectChanged(id);
        }

        /// <summary>
        /// ToolsChanged and Updated rebuild the zone; EnabledChanged only refreshes its enabled flag.
        /// </summary>
        private void OnNodeMoving(IGridNode node)
        {
            this.nodes[node.Id].Item2.Refresh();
        }

        private void OnNodeMoved(IGridNode node)
        {
            this.nodes[node.Id].Item2.RefreshEnabled();
        }

        private void OnNodeResized(IGridNode node)
        {
            this.nodes[node.Id].Item2.Refresh();
        }

        private void OnChildrenAdded(IGridNode parent, ICollection<IGridNode> children)
        {
            foreach (IGridNode child in children)
            {
                // Each new subtree is built under the parent's existing zone, so its root zone
                // links to it. Every node of the subtree is then registered on its own.
                List<Tuple<IGridNode, ZoneNode>> entries = BuildZones(child, null, this.nodes[parent.Id].Item2);

                foreach (Tuple<IGridNode, ZoneNode> entry in entries)
                {
                    this.Register(entry);
                }
            }
        }

        private void OnChildrenRemoved(IGridNode parent, ICollection<IGridNode> children)
        {
            foreach (IGridNode child in children)
            {
                // Unregisters the whole removed subtree one id at a time, raising ObjectChanged
                // for each. An id that was never registered makes Unregister throw.
                List<ObjectId> ids = CollectIds(child);

                foreach (ObjectId id in ids)
                {
                    this.Unregister(id);
                }
            }
        }

        private void RaiseObjectChanged(ObjectId id)
        {
            EventRaiser.Raise(this.objectChanged, id);
        }

        /// <summary>
        /// Keeps the hit with the greatest Level; on equal depth the first one met stays, so ties
        /// follow dictionary enumeration order. Returns null when nothing matches.
        /// </summary>
        private static Tuple<IGridNode, ICellBehavior> SelectTopmost(IEnumerable<Tuple<IGridNode, Dictionary<ObjectId, ICellBehavior>>> hits, SortedSet<Int32> depths, Boolean allDepths)
        {
            Tuple<IGridNode, ICellBehavior> best = null;

            foreach (Tuple<IGridNode, Dictionary<ObjectId, ICellBehavior>> hit in hits)
            {
                // allDepths ignores the depth filter entirely; otherwise only hits whose Level is
                // in the set count.
                if (allDepths || depths.Contains(hit.Item1.Level))
                {
                    // All targets of one hit share that node's Level, so only a node's first
                    // target can win; later targets on the same node fail the strict greater-than
                    // test. Example: levels 2, then 5, then 5 give the first level-5 target.
                    foreach (ICellBehavior target in hit.Item2.Values)
                    {
                        if (best == null)
                        {
                            best = new Tuple<IGridNode, ICellBehavior>(hit.Item1, target);
                        }
                        else if (hit.Item1.Level > best.Item1.Level)
                        {
                            best = new Tuple<IGridNode, ICellBehavior>(hit.Item1, target);
                        }
                    }
                }
            }

            return best;
        }

        #endregion

        #region Public Methods

        public void AddTree(IGridNode node)
        {
            List<Tuple<IGridNode, ZoneNode>> entries = BuildZones(node);

            foreach (Tuple<IGridNode, ZoneNode> entry in entries)
            {
                this.Register(entry);
            }
        }

        /// <summary>
        /// Looking up the id throws if it is not registered. Otherwise the node and all its current
        /// descendants are unregistered.
        /// </summary>
        public void RemoveTree(ObjectId id)
        {
            List<ObjectId> ids = CollectIds(this.nodes[id].Item1);

            foreach (ObjectId childId in ids)
            {
                this.Unregister(childId);
            }
        }

        /// <summary>
        /// Only stores the factors for the next FindHits; zones are not refreshed here.
        /// </summary>
        public void SetScale(Double scaleX, Double scaleY)
        {
            this.scaleX = scaleX;
            this.scaleY = scaleY;
        }

        /// <summary>
        /// Example: with hits on levels 1 and 3, depths {1} and allDepths false return the level-1
        /// target; with allDepths true the level-3 target wins.
        /// </summary>
        public Tuple<IGridNode, ICellBehavior> PickAt(SortedSet<Int32> depths, Boolean allDepths, Point2D position)
        {
            List<Tuple<IGridNode, Dictionary<ObjectId, ICellBehavior>>> hits = this.FindHits(position);

            return SelectTopmost(hits, depths, allDepths);
        }

        /// <summary>
        /// Maps the point through the node's zone into its local coordinates; throws if the id is
        /// not registered.
        /// </summary>
        public Point2D ToLocal(ObjectId id, Point2D point)
        {
            return this.nodes[id].Item2.MapPoint(point);
        }

        #endregion

        #region Events

        public event Action<ObjectId> ObjectChanged
        {
            add => this.objectChanged += value;
            remove => this.objectChanged -= value;
        }
        #endregion
    }
}
