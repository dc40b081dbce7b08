/*
 * Keeps its own Rotation instance, passes that rotation's Changed event on as its own, and saves
 * and loads it through the object serializer. Each constructor builds a new Rotation and
 * subscribes OnRotationChanged to it. Load swaps in the loaded rotation and moves that
 * subscription to it. Any change to the current rotation, whether through Compose or through the
 * Rotation property, therefore ends in OnUpdated raising Changed.
 */
using System;

namespace Geometry
{
    public class Orientation : ITransformable, ICoordinateSystem, SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        private Rotation _rotation;
        private readonly UniqueId _properties;

        public Orientation()
        {
            _properties = new UniqueId();
            // An angle of 0 gives a quaternion with real part cos 0 = 1 and a zero vector part,
            // whatever the axis.
            _rotation = new Rotation(new Vector3(0,0,1), 0);
            _rotation.Changed += OnRotationChanged;
        }

        public Orientation(Rotation rotation)
        {
            _properties = new UniqueId();
            // The argument is copied into a new Rotation, so later changes to the caller's
            // instance do not raise this Changed; only the copy is subscribed.
            _rotation = new Rotation(rotation);
            _rotation.Changed += OnRotationChanged;
        }

        public Rotation Rotation
        {
            get
            {
                // Returns the live owned instance, not a copy, so changes made through this
                // reference raise Changed via OnRotationChanged.
                return _rotation;
            }
        }

        public UniqueId Metadata
        {
            get { return _properties; }
        }

        public string TypeName
        {
            get { return "S4.Geometry.Orientation"; }
        }

        public TypeVersion Version
        {
            get
            {
                return OrientationInfo.Descriptor;
            }
        }

        public void Load(ValueStoreBase store, CacheKey parentId, CacheStore cache)
        {
            // Replaces the rotation and moves the OnRotationChanged subscription onto the
            // loaded instance, so changes made later to the loaded rotation reach Changed.
            _rotation.Changed -= OnRotationChanged;
            _rotation = (Rotation)ObjectSerializer.Load(store, parentId + "Orientation", cache);
            _rotation.Changed += OnRotationChanged;
        }

        public void Save(ValueStoreBase store, CacheKey parentId, KeyRegistry registry)
        {
            ObjectSerializer.Save(_rotation, store, parentId + "Orientation", registry);
        }

        private static CacheItem Create()
        { return new Orientation(); }

        internal static void Register()
        {
            // Maps the type name and version to Create, which gives the serializer a blank
            // orientation for Load to fill.
            ObjectSerializer.Register("S4.Geometry.Orientation", OrientationInfo.Descriptor, Create);
        }

        private static class OrientationInfo
        {
            public const string FullName = "S4.Geometry.Orientation";
            public const string ShortName = "Orientation";
            public static TypeVersion Descriptor { get { return _descriptor; } }
            private static readonly TypeVersion _descriptor = new TypeVersion(1, 0);
        }
        private event System.Action _changed;
        public event System.Action Changed
        {
            add { _changed += value; }
            remove { _changed -= value; }
        }
        public void Compose(Rotation rotation)
        {
            if(rotation.Weight == 0.0) return;
            // The inner Compose raises Changed itself, which reaches OnUpdated, so subscribers are
            // notified once.
            _rotation.Compose(rotation);
        }
        public Vector3 Forward(Vector3 a){ return _rotation.Subtract(a); }
        public Vector3 Inverse(Vector3 b){ return _rotation.Offset(b); }

        private void OnRotationChanged()
        {
            OnUpdated();
        }

        private void OnUpdated()
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null to invoke.
            var handler = _changed;
            if(handler == null) return;

            handler.Invoke();
        }
    }
}
