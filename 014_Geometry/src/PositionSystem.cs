/*
 * A coordinate system that is only a translation. Forward subtracts the held position from a
 * point, Inverse offsets by it, and changes to the position are re-raised as Changed. Both
 * constructors hook the held Translation's Changed, and Save writes it under key + "Position".
 */
namespace Geometry
{
    public class PositionSystem : Geometry.ITransformable, global::ICoordinateSystem, Geometry.SerializableBase, Geometry.IGeometryObject, Geometry.IPersistable, Geometry.CacheItem
    {
        private Geometry.Translation position;
        private readonly Geometry.UniqueId metadata = new Geometry.UniqueId();

        public PositionSystem()
        {
            // The default position is the zero vector.
            this.position = new Geometry.Translation(new Geometry.Vector3(0d, 0d, 0d));
            position.Changed += new System.Action(this.OnPositionChanged);
        }

        public PositionSystem(Geometry.Translation position)
        {
            // A new Translation is built from the argument, and only that new object is hooked.
            this.position = new Geometry.Translation(position);
            this.position.Changed += new System.Action(this.OnPositionChanged);
        }

        public Geometry.Translation Position => position;

        public event System.Action Changed;

        /// <summary>
        /// The offset goes through AddTranslation on the held object, which is kept in place, so
        /// its subscription stays in effect.
        /// </summary>
        public void SetPosition(Geometry.Translation offset) => position.AddTranslation(offset);

        public Geometry.Vector3 Forward(Geometry.Vector3 point) => position.Subtract(point);

        public Geometry.Vector3 Inverse(Geometry.Vector3 point) => position.Offset(point);

        public Geometry.UniqueId Metadata => metadata;
        public string TypeName => "S4.Geometry.Position";
        public Geometry.TypeVersion Version => Geometry.PositionSystem.Registration.CurrentVersion;

        /// <summary>
        /// The subscription moves onto the loaded translation, so its later changes raise Changed.
        /// </summary>
        public void Load(Geometry.ValueStoreBase store, Geometry.CacheKey key, Geometry.CacheStore cache)
        {
            this.position.Changed -= new System.Action(this.OnPositionChanged);
            // The explicit cast throws InvalidCastException for a stored object of another type.
            // Load raises no Changed itself.
            this.position = (Geometry.Translation)Geometry.ObjectSerializer.Load(store, key + "Position", cache);
            this.position.Changed += new System.Action(this.OnPositionChanged);
        }

        public void Save(Geometry.ValueStoreBase store, Geometry.CacheKey key, Geometry.KeyRegistry registry) => Geometry.ObjectSerializer.Save(this.position, store, key + "Position", registry);

        private static Geometry.CacheItem Create() => new Geometry.PositionSystem();

        /// <summary>
        /// Registered under "S4.Geometry.Position", which must match TypeName.
        /// </summary>
        internal static void Register() => Geometry.ObjectSerializer.Register("S4.Geometry.Position", Geometry.PositionSystem.Registration.CurrentVersion, new Geometry.EntryProviderFactory(Geometry.PositionSystem.Create));

        private void RaiseChanged() => Changed?.Invoke();

        private void OnPositionChanged() => this.RaiseChanged();

        private static class Registration
        {
            public const string TypeName = "S4.Geometry.Position";
            public const string PositionLabel = "Position";
            public static Geometry.TypeVersion CurrentVersion => version;
            private static readonly Geometry.TypeVersion version = new Geometry.TypeVersion(1, 0);
        }
    }
}
