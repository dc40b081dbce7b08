namespace BRASATRA.Plugin.PositionOrientation
{
    /// <summary>
    /// An orientation as a unit quaternion: W the real part, X, Y, Z the vector part.
    /// </summary>
    public struct Quaternion
    {
        public Quaternion(double w, double x, double y, double z)
        {
            W = w;
            X = x;
            Y = y;
            Z = z;
        }

        public double W { get; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }
}
