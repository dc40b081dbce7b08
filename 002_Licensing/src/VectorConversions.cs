/*
 * Extension methods that copy X, Y and Z between the DLL interface Vector3 and either the S4.Core
 * Point3D or Geometry.Vector3. They also turn a DLL interface Orientation into a Rotation or a
 * Geometry.Orientation. In this file the unqualified Vector3 and Orientation are the
 * DllInterfaceTypes ones, so the Geometry types need the global:: prefix.
 */
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using BRASATRA.SoundSources.DllInterfaceTypes;
using Vector3 = BRASATRA.SoundSources.DllInterfaceTypes.Vector3;
using Orientation = BRASATRA.SoundSources.DllInterfaceTypes.Orientation;

namespace Licensing;

internal static class VectorConversions
{
    #region Vector3

    public static Point3D ToPosition(this Vector3 vector)
    {
        return new Point3D(vector.X, vector.Y, vector.Z);
    }

    public static Vector3 ToVector3(this Point3D vector)
    {
        return new Vector3(vector.X, vector.Y, vector.Z);
    }

    public static global::Geometry.Vector3 ToGeometryVector(this Vector3 vector)
    {
        return new global::Geometry.Vector3(vector.X, vector.Y, vector.Z);
    }

    #endregion

    #region Orientation

    public static global::Geometry.Orientation ToOrientation(this Orientation orientation)
    {
        return new global::Geometry.Orientation(orientation.ToRotation());
    }

    public static Rotation ToRotation(this Orientation orientation)
    {
        return new Rotation(orientation.RotationAxis.ToPosition(), orientation.RotationAngle);
    }

    #endregion
}
