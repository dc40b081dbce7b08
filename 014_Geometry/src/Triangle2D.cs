using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// Defines a triangle in two dimensions.
    /// </summary>
    public class Triangle2D : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        /// <summary>
        /// Constant portion of the persistence keys.
        /// </summary>
        private static class TriangleSchema
        {
            private static readonly TypeVersion descriptor = new TypeVersion(1, 0);
            public const string TypeName = "S4.Geometry.Triangle2D";
            public const string TriangleKey = "Triangle2D";

            public static TypeVersion Descriptor
            {
                get
                {
                    return descriptor;
                }
            }
        }

        /// <summary>
        /// Stores the coordinates of the three corners.
        /// </summary>
        private Vector2[] corners;

        /// <summary>
        /// Event handlers bound to the Changed event.
        /// </summary>
        private Action valueModified;

        private readonly UniqueId bindings = new UniqueId();

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Triangle2D()
        {
            // Every constructor path except the array one leaves exactly three corners, which the
            // indexer's bounds check relies on.
            this.corners = new Vector2[3];

            for (int index = 0; index < 3; index++)
            {
                this.corners[index] = new Vector2(0, 0);
            }
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="triangle"></param>
        public Triangle2D(Triangle2D triangle)
        {
            // Assigning again here overrides the field initializer, so a copy never shares the
            // source's bindings.
            this.bindings = new UniqueId();
            this.corners = new Vector2[3];

            for (int index = 0; index < 3; index++)
            {
                // Copies each corner value through the indexer, so the copy does not share the
                // source's array.
                this.corners[index] = triangle[index];
            }
        }

        /// <summary>
        /// Creates a triangle from the provided data.
        /// </summary>
        /// <param name="points"></param>
        public Triangle2D(Vector2[] points)
        {
            // Goes through the Vertices setter, so fewer or more than three points throw here.
            this.Vertices = points;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Computes the area of the triangle.
        /// </summary>
        public double Area
        {
            get
            {
                // Half the absolute value of the shoelace cross product. For example, (0,0),
                // (2,0), (0,3) gives 3. Collinear corners give 0.
                return 1.0 / 2.0 * Math.Abs(-this.corners[1].Y * this.corners[2].X + this.corners[0].Y * (-this.corners[1].X + this.corners[2].X) + this.corners[0].X * (this.corners[1].Y - this.corners[2].Y) + this.corners[1].X * this.corners[2].Y);
            }
        }
        
        /// <summary>
        /// Gets and sets the corners of the triangle.
        /// </summary>
        public IEnumerable<Vector2> Vertices
        {
            get
            {
                // The getter returns the internal array itself, so a caller that casts it back to
                // an array can change corners without raising Changed.
                return this.corners;
            }

            set
            {
                // ToArray takes a copy, so later changes to the caller's sequence do not affect
                // the triangle.
                var points = value.ToArray();
                if (points.Length != 3)
                {
                    // Replacing corners only after this check keeps the three-corner rule intact.
                    throw new Exception("A Triangle2D must have three points.");
                }

                this.corners = points;

                DelegateExtensions.InvokeIfSetNoArgs(this.valueModified);
            }
        }

        /// <summary>
        /// Gets and sets the corner at the provided index. An exception is thrown if the corner is out of range.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Vector2 this[int index]
        {
            get
            {
                if (index >= 0 && index <= 2)
                {
                    return this.corners[index];
                }

                throw new ArgumentOutOfRangeException();
            }

            set
            {
                if (index >= 0 && index <= 2)
                {
                    // Changed is raised only when a coordinate actually differs.
                    if (value.X != this.corners[index].X || value.Y != this.corners[index].Y)
                    {
                        this.corners[index] = value;
                        DelegateExtensions.InvokeIfSetNoArgs(this.valueModified);
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Invoked whenever the instance is modified.
        /// </summary>
        private event Action ValueModified
        {
            add
            {
                Action localEvent;
                Action previousEvent = this.valueModified;
                do
                {
                    localEvent = previousEvent;
                    Action combinedEvent = (Action)Delegate.Combine(localEvent, value);
                    previousEvent = System.Threading.Interlocked.CompareExchange(ref this.valueModified, combinedEvent, localEvent);
                } while ((object)previousEvent != (object)localEvent);
            }

            remove
            {
                Action localEvent;
                Action previousEvent = this.valueModified;
                do
                {
                    localEvent = previousEvent;
                    Action combinedEvent = (Action)Delegate.Remove(localEvent, value);
                    previousEvent = System.Threading.Interlocked.CompareExchange(ref this.valueModified, combinedEvent, localEvent);
                } while ((object)previousEvent != (object)localEvent);
            }
        }

        /// <summary>
        /// Invoked whenever the instance is modified.
        /// </summary>
        public event Action Changed
        {
            add
            {
                this.ValueModified += value;
            }

            remove
            {
                this.ValueModified -= value;
            }
        }
        #endregion
        
        #region Persistence
        /// <summary>
        /// Gets the bindings of the instance.
        /// </summary>
        public UniqueId Metadata
        {
            get {
                return this.bindings;
            }
        }

        /// <summary>
        /// Gets the type name.
        /// </summary>
        public string TypeName
        {
            get {
                return TriangleSchema.TypeName;
            }
        }

        /// <summary>
        /// Gets the type version descriptor.
        /// </summary>
        public TypeVersion Version {
            get {
                return Triangle2D.TriangleSchema.Descriptor;
            }
        }

        /// <summary>
        /// Reads the triangle from storage.
        /// </summary>
        /// <param name="storage"></param>
        /// <param name="id"></param>
        /// <param name="cache"></param>
        public void Load(ValueStoreBase storage, CacheKey id, CacheStore cache)
        {
            // Fills the existing three-slot array in place, so it relies on corners already having
            // three slots; it raises no Changed.
            MathDataSerializer.ReadVector2Collection(storage, id + TriangleSchema.TriangleKey, this.corners);
        }

        /// <summary>
        /// Writes the triangle to storage.
        /// </summary>
        /// <param name="storage"></param>
        /// <param name="id"></param>
        /// <param name="registry"></param>
        public void Save(ValueStoreBase storage, CacheKey id, KeyRegistry registry)
        {
            MathDataSerializer.WriteVector2Array(storage, id + TriangleSchema.TriangleKey, this.corners);
        }

        /// <summary>
        /// Factory function needed by the serializer.
        /// </summary>
        /// <returns></returns>
        private static CacheItem FactoryMethod()
        {
            return new Triangle2D();
        }

        /// <summary>
        /// Registers the type with the serializer.
        /// </summary>
        internal static void Register()
        {
            ObjectSerializer.Register(TriangleSchema.TypeName, TriangleSchema.Descriptor, new EntryProviderFactory(Triangle2D.FactoryMethod));
        }
        #endregion
    }
}
