/*
 * Wraps one Translation2D as a point codec: Decode translates a point forward and Encode
 * translates it back. Both constructors subscribe to the translation's Updated event and re-raise
 * it as Changed. SetCoordinates adds onto the current offset and reports only through that event.
 * Load and Save throw NotSupportedException.
 */
using System;

namespace Geometry
{
    internal class Position2D : IEntryCodec, SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        private const string TypeNameValue = "S4.Geometry.Position2D";

        private readonly Translation2D coordinates;

        private static readonly TypeVersion version = new TypeVersion(1, 0);

        private UniqueId metadata = new UniqueId();

        public Position2D()
        {
            coordinates = new Translation2D();
            coordinates.Updated += OnCoordinatesChanged;
        }

        public Position2D(Translation2D initialCoordinates)
        {
            // Wraps a new Translation2D built from the argument, so the subscription is on this
            // object, not the caller's.
            coordinates = new Translation2D(initialCoordinates);
            coordinates.Updated += OnCoordinatesChanged;
        }

        public Translation2D Coordinates => coordinates;

        public event Action Changed;

        public void SetCoordinates(Translation2D value)
        {
            // Adds value to the stored coordinates instead of replacing them; Changed is not
            // raised directly here.
            coordinates.Add(value);
        }

        public Vector2 Encode(Vector2 point)
        {
            coordinates.TranslateBack(ref point);
            return point;
        }

        public Vector2 Decode(Vector2 point)
        {
            coordinates.Translate(ref point);
            return point;
        }

        public UniqueId Metadata => metadata;

        public string TypeName => TypeNameValue;

        public TypeVersion Version => version;

        public void Load(ValueStoreBase store, CacheKey key, CacheStore cache)
        {
            throw new NotSupportedException();
        }

        public void Save(ValueStoreBase store, CacheKey key, KeyRegistry registry)
        {
            throw new NotSupportedException();
        }

        private void OnCoordinatesChanged()
        {
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            // Copies the delegate first, so an unsubscribe between the null check and the call
            // cannot leave it null.
            Action action = Changed;
            if (action != null)
            {
                action();
            }
        }
    }
}
