/*
 * Builds an orthonormal 2D frame on a 3D plane and converts points between plane coordinates and
 * world space. Each constructor derives xAxis by removing the normal component from an x direction
 * and yAxis as the normal crossed with xAxis. planePoint is the normal scaled by the plane
 * distance, and offset is the negated projection of the chosen origin. These fields are set only
 * during construction and are then read by ProjectToPlane and ToWorldPoint. Load and Save throw
 * NotSupportedException.
 */
using System;

namespace Geometry
{
    public class PlaneWithCoordinateSystem : SerializableBase, IGeometryObject, IPersistable, CacheItem
    {
        private static readonly TypeVersion version = new TypeVersion(1, 0);
        private const string TypeNameValue = "S4.Geometry.PlaneWithCoordinateSystem";

        private Vector3 planePoint;

        private Translation2D offset;

        private Vector3 xAxis;

        private Vector3 yAxis;

        private readonly UniqueId metadata = new UniqueId();

        public PlaneWithCoordinateSystem(Plane plane)
        {
            // For normal (0,0,1) both dot products are 0, and because the test is strictly less,
            // unitY becomes the hint; for normal (0,1,0), unitX wins.
            Vector3 unitX = new Vector3(1.0, 0.0, 0.0);
            Vector3 unitY = new Vector3(0.0, 1.0, 0.0);
            // Picks the unit axis with the smaller absolute dot product with the normal, to use as
            // the x direction hint.
            Initialize(plane, new Vector3(0.0, 0.0, 0.0), (Math.Abs(plane.Normal * unitX) < Math.Abs(plane.Normal * unitY)) ? unitX : unitY);
        }

        public PlaneWithCoordinateSystem(Plane plane, Vector3 origin, Vector3 xDirection)
        {
            Initialize(plane, origin, xDirection);
        }

        public PlaneWithCoordinateSystem(Plane plane, Vector3 origin, Vector3 xDirection, Vector3 yHint)
        {
            metadata = new UniqueId();
            Vector3 normal = plane.Normal;
            planePoint = plane.Normal * plane.Distance;
            xAxis = xDirection - normal * (normal * xDirection);
            xAxis = xAxis.Normalized();
            yAxis = normal.Cross(xAxis);
            yAxis = yAxis.Normalized();
            // Flips yAxis to face the hint; Normal, computed as xAxis crossed with yAxis, then
            // points opposite the plane normal.
            if (yAxis * yHint < 0.0)
            {
                yAxis *= -1.0;
            }
            Vector2 projected = new Vector2(origin * xAxis, origin * yAxis);
            offset = new Translation2D(-projected);
        }

        public Vector3 Normal => xAxis.Cross(yAxis);

        public Vector3 Origin => ToWorldPoint(Vector2.Zero());

        public Plane PlaneDefinition
        {
            get
            {
                Vector3 origin = Origin;
                // Flips the normal so that the distance is non-negative: an origin at (0,0,-3)
                // with Normal (0,0,1) gives Plane((0,0,-1), 3), and a signed distance of exactly 0
                // also takes the flipped normal.
                double signedDistance = origin.Dot(Normal);
                return new Plane(Normal * ((signedDistance > 0.0) ? 1 : (-1)), Math.Abs(signedDistance));
            }
        }

        private void Initialize(Plane plane, Vector3 origin, Vector3 xDirection)
        {
            Vector3 normal = plane.Normal;
            planePoint = plane.Normal * plane.Distance;
            xAxis = xDirection - normal * (normal * xDirection);
            xAxis = xAxis.Normalized();
            yAxis = normal.Cross(xAxis);
            yAxis = yAxis.Normalized();
            Vector2 projected = new Vector2(origin * xAxis, origin * yAxis);
            offset = new Translation2D(-projected);
        }

        /// <summary>
        /// planePoint is not subtracted because it lies along the normal; when the normal has unit
        /// length, its dot products with xAxis and yAxis are zero.
        /// </summary>
        public Vector2 ProjectToPlane(Vector3 point)
        {
            Vector2 result = new Vector2(point * xAxis, point * yAxis);
            offset.Translate(ref result);
            return result;
        }

        public Vector3 ToWorldPoint(Vector2 point)
        {
            Vector2 local = offset.ApplyInverse(point);
            return xAxis * local[0] + yAxis * local[1] + planePoint;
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
    }
}
