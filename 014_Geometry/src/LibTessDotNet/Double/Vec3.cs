namespace LibTessDotNet.Double
{
    /// <summary>
    /// A contour position; Tess works in the X/Y plane.
    /// </summary>
    public struct Vec3
    {
        public double X, Y, Z;

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}", X, Y, Z);
        }
    }
}
