namespace Geometry
{
    /// <summary>
    /// Registers the serialisable 2D geometry types; Bootstrap runs it before the 3D types.
    /// </summary>
    internal static class GeometryInitializer
    {
        public static void Initialize()
        {
            Geometry.Translation2D.Register();
            Geometry.Rotation2D.Register();
            Geometry.Orientation2D.RegisterType();
            Geometry.PositionOrientation2D.RegisterType();
            Geometry.Triangle2D.Register();
            Geometry.Polygon.RegisterType();
            Geometry.Rectangle.RegisterType();
        }
    }
}
