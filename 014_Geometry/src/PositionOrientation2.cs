/*
 * Combines a translation and a rotation into a pose and re-raises their change events as its own
 * Changed. Forward subtracts the translation and then the rotation from a point. Inverse offsets
 * by the rotation and then the translation, in reverse order. Both constructors and Load end in
 * Subscribe, which hooks both parts to OnPartChanged. Data is saved under key + "Translation" and
 * key + "Rotation".
 */
namespace Geometry
{
    public class PositionOrientation2 : Geometry.IScene, Geometry.ITransformable, global::ICoordinateSystem, Geometry.SerializableBase, Geometry.IGeometryObject, Geometry.IPersistable, Geometry.CacheItem
    {
        private readonly Geometry.UniqueId metadata;
        private Geometry.Translation translation;
        private Geometry.Rotation rotation;

        public PositionOrientation2()
        {
            metadata = new Geometry.UniqueId();
            this.translation = new Geometry.Translation();
            this.rotation = new Geometry.Rotation();
            this.Subscribe();
        }

        public PositionOrientation2(Geometry.Rotation rotation, Geometry.Translation translation)
        {
            metadata = new Geometry.UniqueId();
            // New Translation and Rotation objects are built from the arguments. This instance
            // hooks only those new objects, not the arguments.
            this.translation = new Geometry.Translation(translation);
            this.rotation = new Geometry.Rotation(rotation);
            this.Subscribe();
        }

        public Geometry.Translation Position => translation;
        public Geometry.Rotation Orientation => rotation;
        public Geometry.UniqueId Metadata => metadata;
        public string TypeName => "S4.Geometry.PositionOrientation";
        public Geometry.TypeVersion Version => Geometry.PositionOrientation2.Registration.CurrentVersion;

        /// <summary>
        /// Load swaps in new translation and rotation objects and moves the subscription onto them,
        /// so their later changes raise Changed.
        /// </summary>
        public void Load(Geometry.ValueStoreBase store, Geometry.CacheKey key, Geometry.CacheStore cache)
        {
            translation.Changed -= new System.Action(this.OnPartChanged);
            rotation.Changed -= new System.Action(this.OnPartChanged);
            // The explicit casts throw InvalidCastException if the stored object is of another
            // type. Load itself raises no Changed.
            this.translation = (Geometry.Translation)Geometry.ObjectSerializer.Load(store, key + "Translation", cache);
            this.rotation = (Geometry.Rotation)Geometry.ObjectSerializer.Load(store, key + "Rotation", cache);
            this.Subscribe();
        }

        public void Save(Geometry.ValueStoreBase store, Geometry.CacheKey key, Geometry.KeyRegistry registry)
        {
            Geometry.ObjectSerializer.Save(this.translation, store, key + "Translation", registry);
            Geometry.ObjectSerializer.Save(this.rotation, store, key + "Rotation", registry);
        }

        private static Geometry.CacheItem Create() => new Geometry.PositionOrientation2();

        /// <summary>
        /// The type name must stay "S4.Geometry.PositionOrientation" to match TypeName and
        /// existing saved data.
        /// </summary>
        internal static void Register() => Geometry.ObjectSerializer.Register("S4.Geometry.PositionOrientation", Geometry.PositionOrientation2.Registration.CurrentVersion, new Geometry.EntryProviderFactory(Geometry.PositionOrientation2.Create));

        public event System.Action Changed;

        public void UpdatePosition(Geometry.Translation offset)
        {
            // Returns without touching translation when MinX, MaxX and Tolerance are all exactly
            // 0; any other offset goes to AddTranslation.
            if (offset.MinX == 0d && offset.MaxX == 0d && offset.Tolerance == 0d)
            {
                return;
            }
            translation.AddTranslation(offset);
        }

        public void UpdateOrientation(Geometry.Rotation change)
        {
            // A change with Weight exactly 0 is skipped; any other value is composed into the held
            // rotation.
            if (change.Weight != 0d) rotation.Compose(change);
        }

        public Geometry.Vector3 Forward(Geometry.Vector3 point)
        {
            // Translation comes off first, then rotation; Inverse undoes them last-in, first-out.
            point = translation.Subtract(point);
            return rotation.Subtract(point);
        }

        public Geometry.Vector3 Inverse(Geometry.Vector3 point)
        {
            point = rotation.Offset(point);
            return translation.Offset(point);
        }

        /// <summary>
        /// Call once per new pair of parts. A second call on the same parts would make each change
        /// raise Changed twice.
        /// </summary>
        private void Subscribe()
        {
            translation.Changed += new System.Action(this.OnPartChanged);
            rotation.Changed += new System.Action(this.OnPartChanged);
        }

        private void OnPartChanged() => this.RaiseChanged();

        private void RaiseChanged() => Changed?.Invoke();

        private static class Registration
        {
            public const string TypeName = "S4.Geometry.PositionOrientation";
            public const string TranslationLabel = "Translation";
            public const string RotationLabel = "Rotation";
            public static Geometry.TypeVersion CurrentVersion => version;
            private static readonly Geometry.TypeVersion version = new Geometry.TypeVersion(1, 0);
        }
    }
}
