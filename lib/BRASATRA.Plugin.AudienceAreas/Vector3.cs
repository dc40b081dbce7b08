namespace BRASATRA.Plugin.AudienceAreas
{
    /// <summary>
    /// A point in project coordinates, in metres.
    /// </summary>
    public struct Vector3
    {
        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }
}
