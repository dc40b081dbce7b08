namespace s4sogll
{
    /// <summary>
    /// A point a line-array frame is hung by (a pin point), where it stands in the frame, in metres (Orientation).
    /// </summary>
    public class RiggingPoint
    {
        public RiggingPoint(s3.Point3D orientation)
        {
            Orientation = orientation;
        }

        public s3.Point3D Orientation { get; }
    }
}
