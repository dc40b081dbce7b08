namespace Licensing
{
    /// <summary>
    /// Turns between a loudspeaker definition's axes and the program's: the program's X is the
    /// definition's -Y and its Y the definition's X (as Geometry.Point3D reads a vector), so a
    /// quarter turn counter-clockwise reads a definition point and a clockwise one writes it back.
    /// </summary>
    internal static class GeometryExtensions
    {
        /// <summary>A definition point in the program's axes: (1,2,3) gives (-2,1,3).</summary>
        public static s3.Point3D RotateQuarterCcw(this s3.Point3D p)
        {
            return new s3.Point3D(-p[1], p[0], p[2]);
        }

        /// <summary>The inverse of RotateQuarterCcw: (-2,1,3) gives (1,2,3).</summary>
        public static s3.Point3D RotateQuarterCw(this s3.Point3D p)
        {
            return new s3.Point3D(p[1], -p[0], p[2]);
        }

        /// <summary>The program's point as a vector in the definition's axes, as Geometry.Point3D.ToRotatedVector.</summary>
        public static global::Geometry.Vector3 ToRotatedVector(this s3.Point3D p)
        {
            return new global::Geometry.Vector3(p[1], -p[0], p[2]);
        }

        /// <summary>The point as a vector, axes unchanged.</summary>
        public static global::Geometry.Vector3 ToVector(this s3.Point3D p)
        {
            return new global::Geometry.Vector3(p[0], p[1], p[2]);
        }
    }
}
