using System;
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// Represents a 3D rectangle with edges parallel to the X, Y, and Z axes.
    /// </summary>
    public class Box : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        /// <summary>
        /// Constant portion of the persistence keys.
        /// </summary>
        private static class BoxSchema
        {
            private static readonly TypeVersion descriptor = new TypeVersion(1, 0);
            public const string TypeName = "S4.Geometry.Box";
            /// <summary>
            /// Both corners are stored under their own keys; together they make up the whole
            /// persisted state.
            /// </summary>
            public const string BottomLowerLeftKey = "BottomLowerLeft";
            public const string TopUpperRightKey = "TopUpperRight";

            public static TypeVersion Descriptor
            {
                get
                {
                    return descriptor;
                }
            }
        }

        /// <summary>
        /// Event handlers bound to the Changed event.
        /// </summary>
        private Action valueModified;

        /// <summary>
        /// Stores the bottom lower left corner.
        /// </summary>
        private Vector3 bottomLowerLeft;

        /// <summary>
        /// Stores the top upper right corner.
        /// </summary>
        private Vector3 topUpperRight;

        private readonly UniqueId bindings = new UniqueId();

        #region Constructors
        /// <summary>
        /// Constructs a 3D rectangle.
        /// </summary>
        public Box()
        {
            // A new box is a single point at the origin.
            this.bottomLowerLeft = new Vector3(0, 0, 0);
            this.topUpperRight = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="box"></param>
        public Box(Box box)
        {
            // Vector3 values are copied; the copy gets its own bindings and no subscribers.
            this.bottomLowerLeft = box.bottomLowerLeft;
            this.topUpperRight = box.topUpperRight;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the bottom lower left corner.
        /// </summary>
        public Vector3 BottomLowerLeft
        {
            get
            {
                return this.bottomLowerLeft;
            }

            set
            {
                // The corners are not checked for ordering, so a BottomLowerLeft above
                // TopUpperRight is accepted as is.
                if (this.bottomLowerLeft.X != value.X || this.bottomLowerLeft.Y != value.Y || this.bottomLowerLeft.Z != value.Z)
                {
                    this.bottomLowerLeft = value;
                    // Changed is raised once for each corner that actually changes, so moving both
                    // corners raises it twice.
                    DelegateExtensions.InvokeIfSetNoArgs(this.valueModified);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the top upper right corner.
        /// </summary>
        public Vector3 TopUpperRight
        {
            get
            {
                return this.topUpperRight;
            }

            set
            {
                if (this.topUpperRight.X != value.X || this.topUpperRight.Y != value.Y || this.topUpperRight.Z != value.Z)
                {
                    this.topUpperRight = value;
                    DelegateExtensions.InvokeIfSetNoArgs(this.valueModified);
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
                    // Same lock-free compare-and-retry subscription as in the other geometry
                    // types.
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
                return BoxSchema.TypeName;
            }
        }

        /// <summary>
        /// Gets the type version descriptor.
        /// </summary>
        public TypeVersion Version {
            get {
                return Box.BoxSchema.Descriptor;
            }
        }

        /// <summary>
        /// Reads the box from storage.
        /// </summary>
        /// <param name="storage"></param>
        /// <param name="id"></param>
        /// <param name="cache"></param>
        public void Load(ValueStoreBase storage, CacheKey id, CacheStore cache)
        {
            // Load writes the fields directly and raises no Changed event.
            MathDataSerializer.ReadVector3(storage, id + BoxSchema.BottomLowerLeftKey, out this.bottomLowerLeft);
            MathDataSerializer.ReadVector3(storage, id + BoxSchema.TopUpperRightKey, out this.topUpperRight);
        }

        /// <summary>
        /// Writes the box to storage.
        /// </summary>
        /// <param name="storage"></param>
        /// <param name="id"></param>
        /// <param name="registry"></param>
        public void Save(ValueStoreBase storage, CacheKey id, KeyRegistry registry)
        {
            MathDataSerializer.WriteVector3(storage, id + BoxSchema.BottomLowerLeftKey, this.bottomLowerLeft);
            MathDataSerializer.WriteVector3(storage, id + BoxSchema.TopUpperRightKey, this.topUpperRight);
        }

        /// <summary>
        /// Factory function needed by the serializer.
        /// </summary>
        /// <returns></returns>
        private static CacheItem FactoryMethod()
        {
            return new Box();
        }

        /// <summary>
        /// Registers the type with the serializer.
        /// </summary>
        internal static void Register()
        {
            ObjectSerializer.Register(BoxSchema.TypeName, BoxSchema.Descriptor, new EntryProviderFactory(Box.FactoryMethod));
        }
        #endregion
    }
}
