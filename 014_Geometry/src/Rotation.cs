/*
 * Represents a rotation as a quaternion held in a DualNumber plus a separately stored unit axis.
 * It raises Changed when the Weight or Position setter, Compose or Assign alters the quaternion.
 * Weight reads the angle back as 2·acos of the real part, while Position replaces the axis but
 * keeps that angle. Compose, Multiply and Inverse work on the quaternions directly, and
 * FromVectors builds the rotation that turns one direction into another. Load and Save persist the
 * quaternion and the axis under keys built from the parent key.
 */
using System;

namespace Geometry
{
    public partial class Rotation : IVertexHandle, IPointTransform, SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        private DualNumber _quaternion;
        private Vector3 _axis;

        private readonly UniqueId _properties = new UniqueId();

        public Rotation(Vector3 axis, double angle)
        {
            _properties = new UniqueId();
            _axis = axis.Normalized();

            var sinus = Math.Sin(angle*0.5);
            // When sin(angle/2) is negative, the whole quaternion is negated. This describes the
            // same rotation but keeps the vector part pointing along the axis. For angle -π/2 the
            // raw values are (0.707, -0.707·axis); negated they become (-0.707, 0.707·axis), which
            // Weight later reads as 2·acos(-0.707) = 3π/2.
            if (sinus < 0)
            {
                _quaternion = new DualNumber(Math.Cos(angle * 0.5), sinus * _axis[0], sinus * _axis[1], sinus * _axis[2])*-1;
            }
            else
            {
                _quaternion = new DualNumber(Math.Cos(angle * 0.5), sinus * _axis[0], sinus * _axis[1], sinus * _axis[2]);
            }
        }

        /// <summary>
        /// The copy gets a new UniqueId from the field initializer, and no Changed subscribers are
        /// carried over.
        /// </summary>
        public Rotation(Rotation copy)
        {
            _axis = copy._axis;
            _quaternion = copy._quaternion;
        }

        public Rotation(DualNumber quaternion)
        {
            _properties = new UniqueId();
            _quaternion = quaternion.Normalized();
            _axis = quaternion.Vector.Normalized();
        }

        public Rotation()
        {
            _properties = new UniqueId();
            _quaternion = DualNumber.One();
            _axis = new Vector3(1.0, 0.0, 0.0);
        }

        public double Weight
        {
            get
            {
                // Because acos returns 0 to π, the weight always lies between 0 and 2π.
                return 2 * Math.Acos(_quaternion.Real);
            }
            set
            {
                var sin = Math.Sin(value*0.5);
                DualNumber newRotationQuaternion;
                if(sin < 0)
                {
                    newRotationQuaternion = new DualNumber(Math.Cos(value*0.5), sin*_axis[0], sin*_axis[1], sin*_axis[2])*-1;
                }
                else
                {
                    newRotationQuaternion = new DualNumber(Math.Cos(value*0.5), sin*_axis[0], sin*_axis[1], sin*_axis[2]);
                }

                // Components are compared exactly, with no tolerance; an identical quaternion
                // returns without raising Changed.
                if(!IsQuaternionNew(newRotationQuaternion))
                    return;

                _quaternion = newRotationQuaternion;
                OnUpdated();
            }
        }

        private bool IsQuaternionNew(DualNumber otherQuaternion)
        {
            return otherQuaternion.Real != _quaternion.Real ||
                   otherQuaternion.Vector.X != _quaternion.Vector.X ||
                   otherQuaternion.Vector.Y != _quaternion.Vector.Y ||
                   otherQuaternion.Vector.Z != _quaternion.Vector.Z;
        }
        /// <summary>
        /// Gets the quaternion.
        /// </summary>
        public DualNumber Quaternion
        {
            get
            {
                return _quaternion;
            }
        }
        public Vector3 Position
        {
            get
            {
                return _axis;
            }
            set
            {
                // newRotation refers to this same instance, so the assignment below replaces _axis
                // before the quaternion is rebuilt from it.
                var newRotation = this;

                var axisNormalized = value.Normalized();
                // The current angle is recovered from the real part and reused, so only the axis
                // changes. Because that angle lies in 0 to 2π, sin of half of it is never negative
                // and no negation is needed. Changed is raised on every set, even when the axis is
                // unchanged.
                var angle = 2 * Math.Acos(_quaternion.Real);
                var sin = Math.Sin(0.5 * angle);
                newRotation._axis = axisNormalized;
                _quaternion = new DualNumber(Math.Cos(0.5 * angle),
                                              sin*_axis[0],
                                              sin*_axis[1],
                                              sin*_axis[2]);
                OnUpdated();
            }
        }

        public event Action Changed;

        /// <summary>
        /// The conjugate passes through the DualNumber constructor, so the result is normalized and
        /// its axis is the negated vector part.
        /// </summary>
        public Rotation Inverse() { return new Rotation(_quaternion.Conjugate); }

        /// <summary>
        /// Composes the other rotation with this rotation. This rotation is modified.
        /// </summary>
        /// <param name="other">Rotation to compose with this rotation.</param>
        public void Compose(Rotation other)
        {
            // other's quaternion is multiplied on the left, the same operand order Multiply uses
            // with right on the left. Unlike Multiply, the product is stored without normalizing,
            // and the axis is derived again from it.
            var composed = other._quaternion * _quaternion;

            _quaternion = composed;
            _axis = _quaternion.Vector.Normalized();

            OnUpdated();
        }

        /// <summary>
        /// Assigns the other rotation to this rotation.
        /// </summary>
        /// <param name="other">Rotation to assign to this rotation.</param>
        public void Assign(Rotation other)
        {
            _axis = other._axis;
            // The axis is copied even when the quaternion matches, in which case no Changed is
            // raised.
            if(!IsQuaternionNew(other._quaternion)) return;
            _quaternion = other._quaternion;
            OnUpdated();
        }

        public static Rotation Multiply(Rotation left, Rotation right) 
        { return new Rotation(right._quaternion * left._quaternion); }

        public static Rotation FromVectors(Vector3 inputVector, Vector3 outputVector)
        {
            var inputNormalized = inputVector.Normalized();
            var outputNormalized = outputVector.Normalized();

            // 5e-323 is close to the smallest positive double, so only directions that are equal
            // after normalizing count as identical and give the default rotation.
            if((inputNormalized - outputNormalized).LengthSquared < 5e-323)
                return new Rotation();

            if((inputNormalized + outputNormalized).LengthSquared < 5e-323)
            {
                // (z, 0, -x) is perpendicular to the input because its dot product with (x, y, z)
                // is zero. It becomes the zero vector when x and z are both zero, so inputs with
                // |x| < |y| use (0, z, -y) instead. For input (1,0,0) the normal is (0,0,-1) and
                // the axis is (0,-1,0), giving a half turn about it.
                var normal = new Vector3(inputNormalized.Z, 0.0, -inputNormalized.X);
                if(Math.Abs(inputNormalized.X) < Math.Abs(inputNormalized.Y))
                    normal = new Vector3(0.0, inputNormalized.Z, -inputNormalized.Y);
                var axis = normal.Cross(inputNormalized).Normalized();
                return new Rotation(axis, Math.PI);
            }

            var axisAligned = inputNormalized.Cross(outputNormalized);
            // For unit vectors the cross product's length is the sine of the angle between them.
            // Clamping it to 1 keeps rounding from pushing Asin out of range, and Asin only
            // returns 0 to π/2.
            double angle = Math.Asin(Math.Min(axisAligned.Length, 1.0));
            // For obtuse pairs the angle is mirrored. Input (1,0,0) and output (-1,1,0)/√2 give a
            // cross length of about 0.707 and Asin of π/4; their product is negative, so the angle
            // becomes 3π/4.
            if(inputNormalized * outputNormalized < 0.0) angle = Math.PI - angle;
            return new Rotation(axisAligned, angle);
        }

        public UniqueId Metadata
        {
            get { return _properties; }
        }

        public string TypeName
        {
            get
            {
                return "S4.Geometry.Rotation";
            }
        }

        public TypeVersion Version
        {
            get
            {
                return RotationInfo.Descriptor;
            }
        }

        /// <summary>
        /// The axis is read from its own key only when the store reports that key as not null;
        /// otherwise it is derived from the quaternion.
        /// </summary>
        public void Load(ValueStoreBase store, CacheKey parentId, CacheStore cache)
        {
            MathDataSerializer.ReadQuaternion(store, parentId + "Rotation", out _quaternion);
            if(!store.IsNull(parentId + "Axis"))
            {
                MathDataSerializer.ReadVector3(store, parentId + "Axis", out _axis);
            }
            else
            {
                _axis = _quaternion.Vector.Normalized();
            }
        }

        public void Save(ValueStoreBase store, CacheKey parentId, KeyRegistry registry)
        {
            MathDataSerializer.WriteQuaternion(store, parentId + "Rotation", _quaternion);
            // The axis is written separately because at angle 0 the vector part is zero and holds
            // no direction to recover it from.
            MathDataSerializer.WriteVector3(store, parentId + "Axis", _axis);
        }

        private static CacheItem Create()
        { return new Rotation(); }

        internal static void Register()
        { ObjectSerializer.Register("S4.Geometry.Rotation", RotationInfo.Descriptor, Create); }

        private static class RotationInfo
        {
            public const string FullName = "S4.Geometry.Rotation";
            public const string ShortName = "Rotation";
            public const string AxisName = "Axis";
            public static TypeVersion Descriptor { get { return _descriptor; } }
            private static readonly TypeVersion _descriptor = new TypeVersion(1, 0);
        }

        private void OnUpdated()
        {
            var handler = Changed;
            if(handler == null) return;

            handler.Invoke();
        }
    }
}
