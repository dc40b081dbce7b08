/*
 * Chains coordinate systems into one. Forward passes a point through each child's Forward in
 * insertion order. Inverse passes it through each child's Inverse in reverse order, so the last
 * child applied is the first one undone. The object hooks each child's Changed and re-raises it as
 * its own Changed, and it also raises Changed when a child is added or the last one is removed.
 * Save writes the children under key + "Systems", and Register ties the type name and version to a
 * factory that makes an empty chain.
 */
namespace Geometry
{
    public class HierarchicalCoordinateSystem : Geometry.ITransformable, global::ICoordinateSystem, Geometry.SerializableBase, Geometry.IGeometryObject, Geometry.IPersistable, Geometry.CacheItem
    {
        public event System.Action Changed;

        public void AddChild(global::ICoordinateSystem child)
        {
            // The child is hooked before it joins the list, so its later changes already reach
            // this Changed.
            child.Changed += new System.Action(this.OnChildChanged);
            children.AddLast(child);
            this.RaiseChanged();
        }

        public void RemoveLastChild()
        {
            // Removal matches a delegate with the same target and method, so this new delegate
            // removes the one added in AddChild. On an empty chain, Enumerable.Last throws
            // InvalidOperationException.
            System.Linq.Enumerable.Last<global::ICoordinateSystem>(children).Changed -= new System.Action(this.OnChildChanged);
            children.RemoveLast();
            this.RaiseChanged();
        }

        public Geometry.Vector3 Forward(Geometry.Vector3 point)
        {
            foreach (global::ICoordinateSystem child in children)
            {
                point = child.Forward(point);
            }
            return point;
        }

        public Geometry.Vector3 Inverse(Geometry.Vector3 point)
        {
            // Reversal matters for chains whose children don't commute. With children A then B,
            // Forward computes B(A(p)), and Inverse must apply B's inverse before A's.
            System.Collections.Generic.IEnumerable<global::ICoordinateSystem> reversed = System.Linq.Enumerable.Reverse<global::ICoordinateSystem>(children);
            foreach (global::ICoordinateSystem child in reversed)
            {
                point = child.Inverse(point);
            }
            return point;
        }

        public Geometry.UniqueId Metadata => metadata;
        public string TypeName => "S4.Geometry.HierarchicalCoordinateSystems";
        public Geometry.TypeVersion Version => Geometry.HierarchicalCoordinateSystem.Registration.CurrentVersion;

        /// <summary>
        /// Replaces the contents of children from the store and moves the subscription onto the
        /// loaded children, so their changes raise Changed as with AddChild.
        /// </summary>
        public void Load(Geometry.ValueStoreBase store, Geometry.CacheKey key, Geometry.CacheStore cache)
        {
            foreach (global::ICoordinateSystem child in children)
            {
                child.Changed -= new System.Action(this.OnChildChanged);
            }
            // children is not reassigned here, so the loop below hooks whatever LoadCollection
            // left in the same list. Load itself raises no Changed.
            Geometry.ObjectSerializer.LoadCollection<global::ICoordinateSystem>(children, store, key + "Systems", cache);
            foreach (global::ICoordinateSystem child in children)
            {
                child.Changed += new System.Action(this.OnChildChanged);
            }
        }

        public void Save(Geometry.ValueStoreBase store, Geometry.CacheKey key, Geometry.KeyRegistry registry) => Geometry.ObjectSerializer.SaveCollection<global::ICoordinateSystem>(children, store, key + "Systems", registry);

        private static Geometry.CacheItem Create() => new Geometry.HierarchicalCoordinateSystem();

        /// <summary>
        /// The type name and version must match TypeName and Version, or saved data cannot be
        /// matched to this factory on load.
        /// </summary>
        internal static void Register() => Geometry.ObjectSerializer.Register("S4.Geometry.HierarchicalCoordinateSystems", Geometry.HierarchicalCoordinateSystem.Registration.CurrentVersion, new Geometry.EntryProviderFactory(Geometry.HierarchicalCoordinateSystem.Create));

        private void RaiseChanged() => Changed?.Invoke();

        private void OnChildChanged() => this.RaiseChanged();

        /// <summary>
        /// List order is the order Forward applies the children; AddChild appends and
        /// RemoveLastChild takes from the end.
        /// </summary>
        private System.Collections.Generic.LinkedList<global::ICoordinateSystem> children = new System.Collections.Generic.LinkedList<global::ICoordinateSystem>();
        private readonly Geometry.UniqueId metadata = new Geometry.UniqueId();

        public HierarchicalCoordinateSystem()
        {
        }

        private static class Registration
        {
            public const string TypeName = "S4.Geometry.HierarchicalCoordinateSystems";
            public const string ChildLabel = "Systems";
            public static Geometry.TypeVersion CurrentVersion => version;
            private static readonly Geometry.TypeVersion version = new Geometry.TypeVersion(1, 0);
        }
    }
}
