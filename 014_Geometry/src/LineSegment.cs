/*
 * Holds a 3D segment as two points and reports edits. Each point setter stores a value and raises
 * Changed only when some coordinate differs exactly. Direction, Length and PointAt are worked out
 * from the two points on every call. Changed is a public wrapper over the private InnerChanged
 * event. Load and Save use MathDataSerializer under key + "StartPoint" and key + "EndPoint", and
 * Register ties the type name to a factory that makes a zero-length segment at the origin.
 */
namespace Geometry
{
    public class LineSegment : Geometry.SerializableBase, Geometry.IGeometryObject, Geometry.IPersistable, Geometry.CacheItem
    {
        private Geometry.Vector3 start;
        private Geometry.Vector3 end;
        private readonly Geometry.UniqueId metadata = new Geometry.UniqueId();

        public LineSegment()
        {
            this.start = new Geometry.Vector3(0d, 0d, 0d);
            this.end = new Geometry.Vector3(0d, 0d, 0d);
        }

        /// <summary>
        /// Takes the first two elements as start and end and ignores the rest. The sequence is
        /// enumerated twice, and fewer than two elements makes First throw
        /// InvalidOperationException.
        /// </summary>
        public LineSegment(System.Collections.Generic.IEnumerable<Geometry.Vector3> points) : this(System.Linq.Enumerable.First<Geometry.Vector3>(points), System.Linq.Enumerable.First<Geometry.Vector3>(System.Linq.Enumerable.Skip<Geometry.Vector3>(points, 1)))
        {
        }

        public LineSegment(Geometry.Vector3 start, Geometry.Vector3 end)
        {
            this.start = start;
            this.end = end;
        }

        public LineSegment(Geometry.LineSegment other)
        {
            this.start = other.start;
            this.end = other.end;
        }

        public Geometry.Vector3 StartPoint
        {
            get => start;
            set
            {
                // Comparison is exact: any difference, however small, raises Changed. NaN never
                // equals itself, so a NaN coordinate raises it on every set.
                if (this.start.X == value.X && this.start.Y == value.Y && this.start.Z == value.Z)
                {
                    return;
                }
                start = value;
                // Raised after the field is stored, so handlers that read StartPoint see the new
                // value.
                Geometry.DelegateExtensions.InvokeIfSetNoArgs(this.InnerChanged);
            }
        }

        public Geometry.Vector3 EndPoint
        {
            get => this.end;
            set
            {
                if (this.end.X == value.X && this.end.Y == value.Y && this.end.Z == value.Z)
                {
                    return;
                }
                this.end = value;
                Geometry.DelegateExtensions.InvokeIfSetNoArgs(this.InnerChanged);
            }
        }

        /// <summary>
        /// Not normalized: its length equals Length, and it points from start to end.
        /// </summary>
        public Geometry.Vector3 Direction => this.end - start;
        public double Length => (start - this.end).Length;

        private event System.Action InnerChanged;

        public event System.Action Changed
        {
            add
            {
                InnerChanged += value;
            }
            remove
            {
                InnerChanged -= value;
            }
        }

        public Geometry.UniqueId Metadata => this.metadata;
        public string TypeName => "S4.Geometry.LineSegment";
        public Geometry.TypeVersion Version => Geometry.LineSegment.Registration.CurrentVersion;

        public void Load(Geometry.ValueStoreBase store, Geometry.CacheKey key, Geometry.CacheStore cache)
        {
            // The fields are written through out parameters, which bypasses the setters, so
            // loading raises no Changed.
            Geometry.MathDataSerializer.ReadVector3(store, key + "StartPoint", out this.start);
            Geometry.MathDataSerializer.ReadVector3(store, key + "EndPoint", out this.end);
        }

        public void Save(Geometry.ValueStoreBase store, Geometry.CacheKey key, Geometry.KeyRegistry registry)
        {
            Geometry.MathDataSerializer.WriteVector3(store, key + "StartPoint", this.start);
            Geometry.MathDataSerializer.WriteVector3(store, key + "EndPoint", this.end);
        }

        private static Geometry.CacheItem Create() => new Geometry.LineSegment();

        internal static void Register() => Geometry.ObjectSerializer.Register("S4.Geometry.LineSegment", Geometry.LineSegment.Registration.CurrentVersion, new Geometry.EntryProviderFactory(Geometry.LineSegment.Create));

        /// <summary>
        /// The point is interpolated linearly: 0 gives start and 1 gives end, and values outside
        /// [0, 1] extend along the line. Example: start (0,0,0), end (2,4,0) and fraction 0.25 give
        /// (0.5,1,0).
        /// </summary>
        public Geometry.Vector3 PointAt(double fraction) => start + fraction * (this.end - start);

        private static class Registration
        {
            public const string TypeName = "S4.Geometry.LineSegment";
            public const string StartLabel = "StartPoint";
            public const string EndLabel = "EndPoint";
            public static Geometry.TypeVersion CurrentVersion => version;
            private static readonly Geometry.TypeVersion version = new Geometry.TypeVersion(1, 0);
        }
    }
}
