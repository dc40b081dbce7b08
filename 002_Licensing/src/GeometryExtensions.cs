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

        /// <summary>A definition point as a vector in the program's axes, turned as RotateQuarterCcw turns it.</summary>
        public static global::Geometry.Vector3 ToRotatedVector(this s3.Point3D p)
        {
            return new global::Geometry.Vector3(-p[1], p[0], p[2]);
        }

        /// <summary>
        /// The side of a loudspeaker outline from its point <paramref name="index"/> to the next one (the last
        /// closes on the first), as a cell in the program's axes.
        /// </summary>
        public static global::Geometry.Body GetPath(eaba.Mesh mesh, int index)
        {
            return new global::Geometry.Body(mesh.Points[index].Position.ToRotatedVector(), mesh.Points[(index + 1) % mesh.Points.Count].Position.ToRotatedVector());
        }

        /// <summary>
        /// The mirror image (across the definition's X) of the side GetPath gives, where its first point is
        /// mirrored; null otherwise.
        /// </summary>
        public static global::Geometry.Body GetPathChecked(eaba.Mesh mesh, int index)
        {
            if (!mesh.Points[index].IsMirrored)
            {
                return null;
            }
            s3.Point3D start = mesh.Points[index].Position;
            s3.Point3D end = mesh.Points[(index + 1) % mesh.Points.Count].Position;
            return new global::Geometry.Body(new s3.Point3D(-start[0], start[1], start[2]).ToRotatedVector(), new s3.Point3D(-end[0], end[1], end[2]).ToRotatedVector());
        }

        /// <summary>
        /// A definition's orientation (horizontal, vertical and roll angle in radians) as a rotation in the
        /// definition's axes.
        /// </summary>
        public static global::Geometry.Rotation ToFrame(this s3.Point3D angles)
        {
            return new global::Geometry.RotationDecomposer().ComposeRotation(angles[0], angles[1], angles[2]).RotateFrameCw();
        }

        /// <summary>A source's orientation (horizontal, vertical and roll angle) as a rotation.</summary>
        public static global::Geometry.Rotation ToFrame(this global::Geometry.HorVerRotation angles)
        {
            return new global::Geometry.RotationDecomposer().ComposeRotation(angles.Horizontal.Radians, angles.Vertical.Radians, angles.Rotation.Radians).RotateFrameCw();
        }

        /// <summary>A rotation in the definition's axes read in the program's, as RotateQuarterCcw reads a point.</summary>
        public static global::Geometry.Rotation RotateFrameCcw(this global::Geometry.Rotation frame)
        {
            global::Geometry.Rotation quarterTurn = new global::Geometry.Rotation(new global::Geometry.Vector3(0, 0, 1), System.Math.PI / 2);
            return global::Geometry.Rotation.Multiply(quarterTurn, global::Geometry.Rotation.Multiply(frame, quarterTurn.Inverse()));
        }

        /// <summary>The inverse of RotateFrameCcw: a rotation in the program's axes read in the definition's.</summary>
        public static global::Geometry.Rotation RotateFrameCw(this global::Geometry.Rotation frame)
        {
            global::Geometry.Rotation quarterTurn = new global::Geometry.Rotation(new global::Geometry.Vector3(0, 0, 1), System.Math.PI / 2);
            return global::Geometry.Rotation.Multiply(quarterTurn.Inverse(), global::Geometry.Rotation.Multiply(frame, quarterTurn));
        }

        /// <summary>The point as a vector, axes unchanged.</summary>
        public static global::Geometry.Vector3 ToVector(this s3.Point3D p)
        {
            return new global::Geometry.Vector3(p[0], p[1], p[2]);
        }
    }
}
