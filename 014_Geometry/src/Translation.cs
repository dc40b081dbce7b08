using System;

namespace Geometry
{
    /// <summary>
    /// Holds one offset vector; each mutating member raises Changed only when the stored vector is
    /// replaced.
    /// </summary>
    public class Translation : IVertexSource, IPointTransform, SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        private Vector3 _translation;
        public Translation(Vector3 translation)
        {
            _translation = translation;
        }
        public Translation(Translation addend)
        {
            _translation = addend._translation;
        }
        public Translation()
        {
            _translation = new Vector3();
        }

        /// <summary>
        /// MinX, MaxX and Tolerance read and write the X, Y and Z components of the offset, in that
        /// order, whatever their names say.
        /// </summary>
        public double MinX
        {
            get
            {
                return _translation.X;
            }
            set
            {
                // Setting a component to its current value returns early, so subscribers are not
                // notified.
                if(_translation.X == value) return;
                _translation = _translation.WithX(value);
                OnUpdated();
            }
        }

        public double MaxX
        {
            get
            {
                return _translation.Y;
            }
            set
            {
                if (_translation.Y == value) return;
                _translation = _translation.WithY(value);
                OnUpdated();
            }
        }

        public double Tolerance
        {
            get
            {
                return _translation.Z;
            }
            set
            {
                if (_translation.Z == value) return;
                _translation = _translation.WithZ(value);
                OnUpdated();
            }
        }

        /// <summary>
        /// Unlike the component setters, this setter raises Changed even when the new vector equals
        /// the old one.
        /// </summary>
        public Vector3 Origin
        {
            get
            {
                return _translation;
            }
            set
            {
                _translation = value;
                OnUpdated();
            }
        }
        public UniqueId Metadata { get; } = new UniqueId();
        public string TypeName { get { return "S4.Geometry.Translation"; } }
        public TypeVersion Version
        {
            get
            {
                return TranslationInfo.Descriptor;
            }
        }

        /// <summary>
        /// Reading replaces the vector directly and raises no Changed event.
        /// </summary>
        public void Load(ValueStoreBase store, CacheKey parentId, CacheStore cache)
        {
            // The key is the parent key plus "Translation"; Write uses the same key, so the two
            // must stay in step.
            MathDataSerializer.ReadVector3(store, parentId + "Translation", out _translation);
        }
        public void Save(ValueStoreBase store, CacheKey parentId, KeyRegistry registry)
        {
            MathDataSerializer.WriteVector3(store, parentId + "Translation", _translation);
        }

        /// <summary>
        /// Factory handed to ObjectSerializer; it returns a zero translation that Read then fills.
        /// </summary>
        private static CacheItem Create()
        { return new Translation(); }
        /// <summary>
        /// The name passed here must match TypeName, or saved objects cannot be matched to this
        /// factory.
        /// </summary>
        internal static void Register()
        { ObjectSerializer.Register("S4.Geometry.Translation", TranslationInfo.Descriptor, Create); }

        private static class TranslationInfo
        {
            public const string FullName = "S4.Geometry.Translation";
            public const string ShortName = "Translation";
            public static TypeVersion Descriptor { get { return _descriptor; } }
            private static readonly TypeVersion
                _descriptor = new TypeVersion(1, 0);
        }

        public event System.Action Changed;

        /// <summary>
        /// Offsets the given vector by this translation.
        /// </summary>
        /// <param name="other">Vector to offset.</param>
        /// <returns>Sum of the vector and this translation.</returns>
        public Vector3 Offset(Vector3 other) { return other + _translation; }

        /// <summary>
        /// Assigns the other translation to this translation.
        /// </summary>
        /// <param name="other">Translation to assign to this translation.</param>
        public void CopyFrom(Translation other)
        {
            // Raises Changed even when the copied vector equals the current one.
            _translation = other._translation;
            OnUpdated();
        }

        /// <summary>
        /// Subtracts this translation from the given vector.
        /// </summary>
        /// <param name="other">Vector to subtract this translation from.</param>
        /// <returns>The difference between the vector and this translation.</returns>
        public Vector3 Subtract(Vector3 other) { return other - _translation; }

        /// <summary>
        /// Inverts this translation.
        /// </summary>
        /// <returns>The inverted translation.</returns>
        public Translation Negate() { return new Translation(-_translation); }

        /// <summary>
        /// Adds the other translation to this translation. This translation is modified.
        /// </summary>
        /// <param name="addend">Translation to add to this translation.</param>
        public void AddTranslation(Translation addend)
        {
            // Component-wise sum, for example (1,2,3) plus (4,5,6) gives (5,7,9).
            _translation += addend._translation;
            OnUpdated();
        }

        /// <summary>
        /// Adds two translations.
        /// </summary>
        /// <param name="first">The first translation.</param>
        /// <param name="second">The second translation.</param>
        /// <returns>The sum of the two translations.</returns>
        public static Translation Sum(Translation first, Translation second)
        {
            // Neither operand is modified; the result is a new instance.
            return new Translation(first._translation + second._translation);
        }

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed on another thread
        /// between the null check and the call cannot cause a null invocation.
        /// </summary>
        private void OnUpdated()
        {
            var handler = Changed;
            if(handler == null) return;

            handler.Invoke();
        }
    }
}
