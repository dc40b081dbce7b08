using System;
using Vector3 = Geometry.Vector3;

namespace BRASATRA.Geometry.Extensions
{
    public static class Vector3Extensions
    {
        /// <summary>
        /// A unit vector orthogonal to the given one: its cross product with the axis it is least
        /// aligned with, normalized.
        /// </summary>
        public static Vector3 CreateOrthogonalNormal(this Vector3 vector)
        {
            double x = Math.Abs(vector.X), y = Math.Abs(vector.Y), z = Math.Abs(vector.Z);
            var axis = x <= y && x <= z ? new Vector3(1, 0, 0) : y <= z ? new Vector3(0, 1, 0) : new Vector3(0, 0, 1);

            return vector.Cross(axis).Normalized();
        }
    }
}
