using System;
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// Represents a translation (2D).
    /// </summary>
    public class Translation2D : IChangeNotifier, SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        /// <summary>
        /// Constant portion of the persistence keys.
        /// </summary>
        private static class TranslationSchema
        {
            private static readonly TypeVersion descriptor = new TypeVersion(1, 0);
            public const string TypeName = "S4.Geometry.Translation2D";
            /// <summary>
            /// A single key holds both coordinates; how it is split is up to MathDataSerializer.
            /// </summary>
            public const string TranslationKey = "Translation2D";

            public static TypeVersion Descriptor
            {
                get
                {
                    return descriptor;
                }
            }
        }

        /// <summary>
        /// Event handlers bound to the Updated event.
        /// </summary>
        private Action valueModified;

        /// <summary>
        /// Stores the translation in Cartesian coordinates.
        /// </summary>
        private Vector2 value;

        private readonly UniqueId bindings = new UniqueId();

        #region Constructors
        /// <summary>
        /// Create a translation given a composed 2D vector.
        /// </summary>
        /// <param name="cartesianCoordinates"></param>
        public Translation2D(Vector2 cartesianCoordinates)
        {
            this.value = cartesianCoordinates;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="vector"></param>
        public Translation2D(Translation2D vector)
        {
            this.value = vector.value;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public Translation2D()
        {
            this.value = new Vector2(0, 0);
        }
        #endregion

        #region Events
        /// <summary>
        /// Invoked whenever the instance is modified.
        /// </summary>
        public event Action Updated
        {
            add
            {
                Action localEvent;
                Action previousEvent = this.valueModified;
                do
                {
                    localEvent = previousEvent;
                    Action combinedEvent = (Action)Delegate.Combine(localEvent, value);
                    // Same lock-free compare-and-retry subscription as in Rotation2D.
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
        /// Adds another translation to the current translation.
        /// </summary>
        /// <param name="other"></param>
        public void Add(Translation2D other)
        {
            this.value += other.value;
            this.OnValueModified();
        }

        /// <summary>
        /// Adds two translations.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static Translation2D Sum(Translation2D left, Translation2D right)
        {
            // Sum returns a new instance and raises no event on either operand.
            var result = new Translation2D(left.value + right.value);
            return result;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the Cartesian coordinates.
        /// </summary>
        public Vector2 Offset
        {
            get
            {
                return this.value;
            }

            set
            {
                // Only an actual change of a coordinate raises Updated, so assigning the same
                // vector is silent.
                if (this.value.X != value.X || this.value.Y != value.Y)
                {
                    this.value = value;
                    this.OnValueModified();
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the X Cartesian coordinate.
        /// </summary>
        public double X
        {
            get
            {
                return this.value.X;
            }

            set
            {
                if (this.value.X != value)
                {
                    // The vector is replaced as a whole through WithX, with no component assigned
                    // in place.
                    this.value = this.value.WithX(value);
                    this.OnValueModified();
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the Y Cartesian coordinate.
        /// </summary>
        public double Y
        {
            get
            {
                return this.value.Y;
            }

            set
            {
                if (this.value.Y != value)
                {
                    this.value = this.value.WithY(value);
                    this.OnValueModified();
                }
            }
        }
        #endregion
        
        #region Public methods
        /// <summary>
        /// Translates the provided vector in-place.
        /// </summary>
        /// <param name="vector"></param>
        public void Translate(ref Vector2 vector)
        {
            // Translate and TranslateBack write through ref; Apply and ApplyInverse return the
            // result instead.
            vector = vector + this.value;
        }

        /// <summary>
        /// Inversely translates the provided vector in-place.
        /// </summary>
        /// <param name="vector"></param>
        public void TranslateBack(ref Vector2 vector)
        {
            vector = vector - this.value;
        }

        /// <summary>
        /// Translates the provided vector.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public Vector2 Apply(Vector2 vector)
        {
            return vector + this.value;
        }

        /// <summary>
        /// Inversely translates the provided vector.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public Vector2 ApplyInverse(Vector2 vector)
        {
            return vector - this.value;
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
                return TranslationSchema.TypeName;
            }
        }

        /// <summary>
        /// Gets the type version descriptor.
        /// </summary>
        public TypeVersion Version {
            get {
                return Translation2D.TranslationSchema.Descriptor;
            }
        }

        /// <summary>
        /// Reads the translation from storage.
        /// </summary>
        /// <param name="storage"></param>
        /// <param name="id"></param>
        /// <param name="cache"></param>
        public void Load(ValueStoreBase storage, CacheKey id, CacheStore cache)
        {
            // Load writes the field directly and raises no Updated event.
            MathDataSerializer.ReadVector2(storage, id + TranslationSchema.TranslationKey, out this.value);
        }

        /// <summary>
        /// Writes the translation to storage.
        /// </summary>
        /// <param name="storage"></param>
        /// <param name="id"></param>
        /// <param name="registry"></param>
        public void Save(ValueStoreBase storage, CacheKey id, KeyRegistry registry)
        {
            MathDataSerializer.WriteVector2(storage, id + TranslationSchema.TranslationKey, this.value);
        }

        /// <summary>
        /// Factory function needed by the serializer.
        /// </summary>
        /// <returns></returns>
        private static CacheItem FactoryMethod()
        {
            return new Translation2D();
        }

        /// <summary>
        /// Registers the type with the serializer.
        /// </summary>
        internal static void Register()
        {
            ObjectSerializer.Register(TranslationSchema.TypeName, TranslationSchema.Descriptor, new EntryProviderFactory(Translation2D.FactoryMethod));
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Invokes all subscribers of the Updated event.
        /// </summary>
        private void OnValueModified()
        {
            var valueModified = this.valueModified;
            if (null != valueModified)
            {
                valueModified();
            }
        }
        #endregion
    }
}
