using System;
using System.Collections.Generic;
using System.Numerics;

namespace Geometry
{
    /// <summary>
    /// Represents a 2D rotation around the origin.
    /// </summary>
    public class Rotation2D : IChangeNotifier, SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        /// <summary>
        /// Constant portion of the persistence keys.
        /// </summary>
        private static class RotationSchema
        {
            /// <summary>
            /// Version 1.0 is what Register passes to the serializer, so any change to the stored
            /// keys or their meaning has to be matched by a new version here.
            /// </summary>
            private static readonly TypeVersion descriptor = new TypeVersion(1, 0);
            public const string TypeName = "S4.Geometry.Rotation2D";
            /// <summary>
            /// The real and imaginary parts are stored under separate keys, so a unit complex
            /// number survives a round trip without going through an angle.
            /// </summary>
            public const string RealKey = "RotationReal";
            public const string ImagKey = "RotationImag";

            public static TypeVersion Descriptor
            {
                get
                {
                    return descriptor;
                }
            }
        }

        /// <summary>
        /// Stores the rotation as a complex number with respect to polar coordinates of radius 1.
        /// </summary>
        private Complex value;

        /// <summary>
        /// Event handlers bound to the Updated event.
        /// </summary>
        private Action valueModified;

        private readonly UniqueId bindings = new UniqueId();

        #region Constructors
        /// <summary>
        /// The value is taken as given and not normalized; callers pass a conjugate or a product of
        /// unit values, which keeps the magnitude at 1.
        /// </summary>
        private Rotation2D(Complex theValue)
        {
            this.value = theValue;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="theValue"></param>
        public Rotation2D(Rotation2D theValue)
        {
            this.value = theValue.value;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public Rotation2D()
        {
            // 1 + 0i is the identity rotation: multiplying by it leaves every vector unchanged.
            this.value = new Complex(1, 0);
        }

        /// <summary>
        /// Constructs a rotation using an angle in radians.
        /// </summary>
        /// <param name="angle"></param>
        public Rotation2D(double angle)
        {
            // For example, an angle of pi/2 gives 0 + 1i, which turns (1, 0) into (0, 1).
            this.value = Complex.FromPolarCoordinates(1, angle);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the rotation's angle in radians.
        /// </summary>
        public double Angle
        {
            get
            {
                // Phase comes back in (-pi, pi], so setting 3pi/2 and reading it back gives -pi/2.
                return this.value.Phase;
            }

            set
            {
                // Exact comparison with the current phase; an angle equal modulo 2pi, such as 2pi
                // against 0, still rebuilds the value and raises Updated.
                if (this.value.Phase != value)
                {
                    this.value = Complex.FromPolarCoordinates(1, value);
                    this.OnValueChanged();
                }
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
                return RotationSchema.TypeName;
            }
        }

        /// <summary>
        /// Gets the type version descriptor.
        /// </summary>
        public TypeVersion Version {
            get {
                return RotationSchema.Descriptor;
            }
        }

        /// <summary>
        /// Loads the rotation from storage.
        /// </summary>
        public void Load(ValueStoreBase storage, CacheKey id, CacheStore cache)
        {
            double realPart;
            double imagPart;
            // A missing key reads as 0.0, so a store with neither key loads the zero complex
            // number instead of the identity, and Apply then maps every vector to the origin.
            storage.ReadPrimitive(id + RotationSchema.RealKey, out realPart, 0.0);
            storage.ReadPrimitive(id + RotationSchema.ImagKey, out imagPart, 0.0);
            // Load assigns the field directly and does not raise Updated.
            this.value = new Complex(realPart, imagPart);
        }

        /// <summary>
        /// Saves the rotation to the storage.
        /// </summary>
        public void Save(ValueStoreBase storage, CacheKey id, KeyRegistry registry)
        {
            storage.WritePrimitive(id + RotationSchema.RealKey, this.value.Real);
            storage.WritePrimitive(id + RotationSchema.ImagKey, this.value.Imaginary);
        }

        /// <summary>
        /// Factory function needed by the serializer.
        /// </summary>
        /// <returns></returns>
        private static CacheItem FactoryMethod()
        {
            return new Rotation2D();
        }

        /// <summary>
        /// Registers the type with the serializer.
        /// </summary>
        internal static void Register()
        {
            ObjectSerializer.Register(RotationSchema.TypeName, RotationSchema.Descriptor, new EntryProviderFactory(Rotation2D.FactoryMethod));
        }
        #endregion

        #region Events
        public event Action Updated
        {
            add
            {
                // Lock-free subscribe: the combined delegate is published only if no other thread
                // has replaced the field in the meantime, otherwise the loop retries with the
                // newer list.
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
        #endregion

        #region Public methods
        /// <summary>
        /// Rotates the provided 2D vector.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public Vector2 Apply(Vector2 vector)
        {
            var v = new Complex(vector[0], vector[1]);
            // Complex multiplication by a unit value rotates the vector by its phase and leaves
            // its length unchanged.
            v *= this.value;
            return new Vector2(v.Real, v.Imaginary);
        }

        /// <summary>
        /// Inversely rotates the provided 2D vector.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public Vector2 RotateInverse(Vector2 vector)
        {
            var v = new Complex(vector[0], vector[1]);
            // For a unit complex number the conjugate is its inverse, so this undoes Apply without
            // dividing.
            v *= Complex.Conjugate(this.value);
            return new Vector2(v.Real, v.Imaginary);
        }

        /// <summary>
        /// Computes the inverse of the rotation.
        /// </summary>
        /// <returns></returns>
        public Rotation2D Inverse()
        {
            return new Rotation2D(Complex.Conjugate(this.value));
        }

        /// <summary>
        /// Combines two rotations.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static Rotation2D Combine(Rotation2D left, Rotation2D right)
        {
            // The result applies left first and then right; since 2D rotations commute, the order
            // changes only the rounding.
            return new Rotation2D(right.value * left.value);
        }

        /// <summary>
        /// Composes another rotation with the rotation.
        /// </summary>
        /// <param name="other"></param>
        public void Compose(Rotation2D other)
        {
            // Unlike Combine, this changes the instance and raises Updated.
            this.value = other.value * this.value;
            this.OnValueChanged();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Notifies the Updated subscribers of a value change.
        /// </summary>
        private void OnValueChanged()
        {
            // The field is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot cause a null invocation.
            var valueModified = this.valueModified;
            if (null != valueModified)
            {
                valueModified();
            }
        }
        #endregion
    }
}
