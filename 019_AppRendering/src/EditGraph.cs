namespace App.Rendering
{
    #region Using Directives

    using Math2;
    using Model;
    using global::Geometry;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// Keeps one entry per node of every registered shape tree, keyed by node Id, pairing the node
    /// with its hit-test zone, and forwards node changes to the zones.
    /// </summary>
    internal class EditGraph : IEditEngine
    {
        #region Declarations

        private readonly Dictionary<Handle, Tuple<IEditNode, ZoneNode>> nodes = new Dictionary<Handle, Tuple<IEditNode, ZoneNode>>();
        private Action<Handle> objectChanged;
        private Double scaleX = 1;
        private Double scaleY = 1;

        #endregion

        #region Private Methods

        /// <summary>
        /// Walks the tree depth first, parent before children, so each child's zone is created with
        /// its parent's zone already built; the flat list is in pre-order.
        /// </summary>
        private static List<Tuple<IEditNode, ZoneNode>> BuildZones(IEditNode node, List<Tuple<IEditNode, ZoneNode>> result = null, ZoneNode parent = null)
        {
            if (result == null)
            {
                result = new List<Tuple<IEditNode, ZoneNode>>();
            }

            ZoneNode zone = new ZoneNode(node, parent);

            Tuple<IEditNode, ZoneNode> entry = new Tuple<IEditNode, ZoneNode>(node, zone);

            result.Add(entry);

            foreach (IEditNode child in node.Children)
            {
                BuildZones(child, result, zone);
            }

            return result;
        }

        /// <summary>
        /// Collects the Id of a node and all its descendants in pre-order; the same order
        /// BuildZones produces.
        /// </summary>
        private static List<Handle> CollectIds(IEditNode node, List<Handle> result = null)
        {
            if (result == null)
            {
                result = new List<Handle>();
            }

            result.Add(node.Id);

            foreach (IEditNode child in node.Children)
            {
                CollectIds(child, result);
            }

            return result;
        }

        /// <summary>
        /// Tests every registered node, not only roots, and keeps only nodes with at least one zone
        /// under the point; an empty list means nothing was hit.
        /// </summary>
        private List<Tuple<IEditNode, Dictionary<Handle, IEditTarget>>> FindHits(Vector point)
        {
            List<Tuple<IEditNode, Dictionary<Handle, IEditTarget>>> hits = new List<Tuple<IEditNode, Dictionary<Handle, IEditTarget>>>();

            foreach (Tuple<IEditNode, ZoneNode> entry in this.nodes.Values)
            {
                Dictionary<Handle, IEditTarget> zones = entry.Item2.FindZones(point, this.scaleX, this.scaleY);

                if (zones.Count > 0)
                {
                    Tuple<IEditNode, Dictionary<Handle, IEditTarget>> hit = new Tuple<IEditNode, Dictionary<Handle, IEditTarget>>(entry.Item1, zones);

                    hits.Add(hit);
                }
            }

            return hits;
        }

        /// <summary>
        /// A duplicate Id throws before any handler is attached, so a failed add leaves no dangling
        /// subscriptions.
        /// </summary>
        private void Register(Tuple<IEditNode, ZoneNode> entry)
        {
            if (this.nodes.ContainsKey(entry.Item1.Id))
            {
                throw new Exception("IEditObj2D with Id " + entry.Item1.Id + " can't be added because it is allready present.");
            }

            entry.Item1.Moving += this.OnNodeMoving;
            entry.Item1.Moved += OnNodeMoved;
            entry.Item1.Resized += OnNodeResized;

            entry.Item1.ChildrenAdded += this.OnChildrenAdded;
            entry.Item1.ChildrenRemoved += OnChildrenRemoved;

            this.nodes.Add(entry.Item1.Id, entry);
        }

        private void Unregister(Handle id)
        {
            if (!this.nodes.ContainsKey(id))
            {
                throw new Exception("IEditObj2D with Id " + id + " can't be removed because it is not present.");
            }

            // The zone is detached before the entry leaves the dictionary, while it can still be
            // looked up by Id.
            this.nodes[id].Item2.Detach();

            IEditNode node = this.nodes[id].Item1;

            node.Moving -= this.OnNodeMoving;
            node.Moved -= OnNodeMoved;
            node.Resized -= OnNodeResized;

            node.ChildrenAdded -= this.OnChildrenAdded;
            node.ChildrenRemoved -= OnChildrenRemoved;

            this.nodes.Remove(id);

            // Raised after removal, so a state reacting to the event no longer finds this node
            // when it picks.
            RaiseObjectChanged(id);
        }

        /// <summary>
        /// Moving and Resized rebuild the zone; Moved only refreshes its enabled flag.
        /// </summary>
        private void OnNodeMoving(IEditNode node)
        {
            this.nodes[node.Id].Item2.Refresh();
        }

        private void OnNodeMoved(IEditNode node)
        {
            this.nodes[node.Id].Item2.RefreshEnabled();
        }

        private void OnNodeResized(IEditNode node)
        {
            this.nodes[node.Id].Item2.Refresh();
        }

        /// <summary>
        /// New children are registered under the parent's existing zone, so the parent must already
        /// be registered or the lookup throws.
        /// </summary>
        private void OnChildrenAdded(IEditNode parent, ICollection<IEditNode> children)
        {
            foreach (IEditNode child in children)
            {
                List<Tuple<IEditNode, ZoneNode>> entries = BuildZones(child, null, this.nodes[parent.Id].Item2);

                foreach (Tuple<IEditNode, ZoneNode> entry in entries)
                {
                    this.Register(entry);
                }
            }
        }

        private void OnChildrenRemoved(IEditNode parent, ICollection<IEditNode> children)
        {
            foreach (IEditNode child in children)
            {
                List<Handle> ids = CollectIds(child);

                foreach (Handle id in ids)
                {
                    this.Unregister(id);
                }
            }
        }

        private void RaiseObjectChanged(Handle id)
        {
            EventUtil.Raise(this.objectChanged, id);
        }

        /// <summary>
        /// Keeps the hit with the greatest Depth; on equal depth the first one met stays, so ties
        /// follow dictionary enumeration order. Returns null when nothing matches.
        /// </summary>
        private static Tuple<IEditNode, IEditTarget> SelectTopmost(IEnumerable<Tuple<IEditNode, Dictionary<Handle, IEditTarget>>> hits, SortedSet<Int32> depths, Boolean allDepths)
        {
            Tuple<IEditNode, IEditTarget> best = null;

            foreach (Tuple<IEditNode, Dictionary<Handle, IEditTarget>> hit in hits)
            {
                // allDepths ignores the depth filter entirely; otherwise only hits whose Depth is
                // in the set count.
                if (allDepths || depths.Contains(hit.Item1.Depth))
                {
                    foreach (IEditTarget target in hit.Item2.Values)
                    {
                        if (best == null)
                        {
                            best = new Tuple<IEditNode, IEditTarget>(hit.Item1, target);
                        }
                        else if (hit.Item1.Depth > best.Item1.Depth)
                        {
                            best = new Tuple<IEditNode, IEditTarget>(hit.Item1, target);
                        }
                    }
                }
            }

            return best;
        }

        #endregion

        #region Public Methods

        public void AddTree(IEditNode node)
        {
            List<Tuple<IEditNode, ZoneNode>> entries = BuildZones(node);

            foreach (Tuple<IEditNode, ZoneNode> entry in entries)
            {
                this.Register(entry);
            }
        }

        /// <summary>
        /// Throws if the Id is not registered. The whole subtree is removed, each node raising
        /// ObjectChanged in turn.
        /// </summary>
        public void RemoveTree(Handle id)
        {
            List<Handle> ids = CollectIds(this.nodes[id].Item1);

            foreach (Handle childId in ids)
            {
                this.Unregister(childId);
            }
        }

        public void SetScale(Double scaleX, Double scaleY)
        {
            this.scaleX = scaleX;
            this.scaleY = scaleY;
        }

        /// <summary>
        /// Returns null when no zone is under the position or no hit passes the depth filter.
        /// </summary>
        public Tuple<IEditNode, IEditTarget> PickAt(SortedSet<Int32> depths, Boolean allDepths, Vector position)
        {
            List<Tuple<IEditNode, Dictionary<Handle, IEditTarget>>> hits = this.FindHits(position);

            return SelectTopmost(hits, depths, allDepths);
        }

        public Vector ToLocal(Handle id, Vector point)
        {
            return this.nodes[id].Item2.Transform.ToLocal(point);
        }

        #endregion

        #region Events

        public event Action<Handle> ObjectChanged
        {
            add => this.objectChanged += value;
            remove => this.objectChanged -= value;
        }
        #endregion
    }
}
