/*
 * Represents a plane as a unit normal and a non-negative distance from the origin, which
 * DistanceTo uses to measure how far a point lies from the plane. The constructors and the Normal
 * setter normalize the normal on the way in. The two setters raise a private Changed event with a
 * PlaneChange value naming which field moved, and skip it when nothing changed. Load and Save
 * persist both fields under keys built from the parent key, and Register gives the serializer a
 * factory that yields the default plane for Load to fill.
 */
using System;

namespace Geometry
{
    public class Plane : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        private Vector3 _normalVector;
        private double _distanceFromOrigin;
        private readonly UniqueId _properties = new UniqueId();

        public Plane()
        {
            _normalVector = new Vector3(0.0, 0.0, 1.0);
            _distanceFromOrigin = 0.0;
        }

        public Plane(Plane copy)
        {
            // The copy takes the source's values but gets its own UniqueId from the field
            // initializer.
            _normalVector = copy._normalVector;
            _distanceFromOrigin = copy._distanceFromOrigin;
        }

        public Plane(Vector3 normalVector, double distanceFromOrigin)
        {
            _properties = new UniqueId();
            // A negative distance is rejected before anything is stored; zero is allowed.
            if(distanceFromOrigin < 0.0)
                throw new Exception("Distances are per definition always positive");

            _normalVector = normalVector.Normalized();
            _distanceFromOrigin = distanceFromOrigin;
        }

        public Plane(Vector3 origin, Vector3 spanVector1, Vector3 spanVector2)
        {
            _properties = new UniqueId();
            var normal = spanVector1.Cross(spanVector2);

            if(normal.Length == 0.0)
                throw new Exception("The two span vectors must not be collinear.");

            // The normal's sign is chosen so that the origin point has a positive dot product with
            // it, which keeps the stored distance non-negative. For origin (0,0,2) with spans
            // (0,1,0) and (1,0,0), the cross product is (0,0,-1) and its dot with the origin is
            // -2. The normal therefore flips to (0,0,1) and the distance is 2.
            if(origin.Dot(normal) > 0.0)
                _normalVector = normal.Normalized();
            else
                _normalVector = -normal.Normalized();

            _distanceFromOrigin = _normalVector.Dot(origin);
        }
        /// <summary>
        /// Gets or sets the normal vector.
        /// </summary>
        /// <value>The normal vector.</value>
        /// <exception cref="Exception">The normal vector must not be zero.</exception>
        public Vector3 Normal
        {
            get
            {
                return _normalVector;
            }
            set
            {
                if(value.Length == 0) throw new Exception("The normal vector must not be zero.");
                var normal = value.Normalized();

                // The comparison happens after normalizing, so a rescaled copy of the current
                // normal, such as (0,0,5) against (0,0,1), counts as no change and raises nothing.
                // double.Epsilon makes this an almost exact match.
                if((normal - _normalVector).LengthSquared < double.Epsilon) return;
                _normalVector = normal;

                OnChanged(PlaneChange.Normal);
            }
        }
        /// <summary>
        /// Gets or sets the distance of the plane from global origin.
        /// </summary>
        /// <value>The distance from global origin.</value>
        /// <exception cref="Exception">Distances are per definition always positive</exception>
        public double Distance
        {
            get
            {
                return _distanceFromOrigin;
            }
            set
            {
                if(value < 0.0) throw new Exception("Distances are per definition always positive");
                if(_distanceFromOrigin == value) return;
                _distanceFromOrigin = value;
                OnChanged(PlaneChange.Distance);
            }
        }

        private event Action<PlaneChange> Changed;
        /// <summary>
        /// Gets the distance of given vector from the plane.
        /// </summary>
        /// <param name="vector">The vector.</param>
        public double DistanceTo(Vector3 vector)
        {
            // Since the normal has unit length, the dot product is the point's signed offset along
            // it, and the result is that offset's gap to the plane's distance. For normal (0,0,1),
            // distance 2 and point (5,1,3), this gives |2 - 3| = 1.
            return System.Math.Abs(_distanceFromOrigin-_normalVector.Dot(vector));
        }
        private void OnChanged(PlaneChange obj)
        {
            var handler = Changed;
            if(handler == null) return;

            handler.Invoke(obj);
        }

        public UniqueId Metadata
        {
            get { return _properties; }
        }
        public string TypeName
        {
            get { return "S4.Geometry.Plane"; }
        }

        public TypeVersion Version
        {
            get
            {
                return PlaneInfo.Descriptor;
            }
        }


        public void Load(ValueStoreBase store, CacheKey parentId, CacheStore cache)
        {
            MathDataSerializer.ReadVector3(store, parentId + "NormalVector", out _normalVector);
            // Load sets the fields directly, so it neither normalizes the normal it reads nor
            // raises Changed.
            store.ReadPrimitive(parentId + "DistanceFromOrigin", out _distanceFromOrigin, 0.0);
        }

        public void Save(ValueStoreBase store, CacheKey parentId, KeyRegistry registry)
        {
            MathDataSerializer.WriteVector3(store, parentId + "NormalVector", _normalVector);
            store.WritePrimitive(parentId + "DistanceFromOrigin", _distanceFromOrigin);
        }

        private static CacheItem Create()
        {
            return new Plane();
        }

        internal static void Register()
        {
            ObjectSerializer.Register("S4.Geometry.Plane",PlaneInfo.Descriptor, Create);
        }

        #region Nested type: PlaneInfo

        private static class PlaneInfo
        {
            public const string FullName = "S4.Geometry.Plane";
            public const string NormalVectorName = "NormalVector";
            public const string DistanceName = "DistanceFromOrigin";
            public static TypeVersion Descriptor { get { return _descriptor; } }
            private static readonly TypeVersion _descriptor = new TypeVersion(1, 0);
        }

        #endregion

        #region Nested type: PlaneChange

        public enum PlaneChange
        {
            Distance,
            Normal,
        }

        #endregion
    }
}
