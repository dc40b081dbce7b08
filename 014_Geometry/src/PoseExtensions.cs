/*
 * AsView wraps a pose in a PoseView. Transform passes the pose to ApplyTo on a RotationPlacement
 * built from offset and rotation, then returns that same pose object.
 */
namespace Geometry
{
    public static class PoseExtensions
    {
        public static Geometry.IMeshBuilder AsView(this Geometry.PositionOrientation2 pose) => new Geometry.PoseView(pose);

        public static Geometry.PositionOrientation2 Transform(this Geometry.PositionOrientation2 pose, Geometry.Vector3 offset, Geometry.Rotation rotation)
        {
            new Geometry.RotationPlacement(new Geometry.PositionSystem(new Geometry.Translation(offset)), rotation).ApplyTo(pose);
            return pose;
        }
    }
}
