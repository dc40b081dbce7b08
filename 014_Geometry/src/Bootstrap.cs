/*
 * Runs one-time setup: the first Initialize call runs GeometryInitializer and then registers each
 * listed serializable type's factory, and every later call returns at once.
 */
namespace Geometry
{
    public class Bootstrap
    {
        private static bool initialized;

        public static void Initialize()
        {
            if (Geometry.Bootstrap.initialized)
            {
                return;
            }
            // The flag is set before the calls, so a nested Initialize made during registration
            // returns early instead of registering again.
            Geometry.Bootstrap.initialized = true;
            Geometry.GeometryInitializer.Initialize();
            Geometry.PositionSystem.Register();
            Geometry.Translation.Register();
            Geometry.Rotation.Register();
            Geometry.Orientation.Register();
            Geometry.PositionOrientation2.Register();
            Geometry.LineSegment.Register();
            Geometry.Plane.Register();
            Geometry.Triangle.Register();
            Geometry.Box.Register();
            Geometry.HierarchicalCoordinateSystem.Register();
        }
    }
}
