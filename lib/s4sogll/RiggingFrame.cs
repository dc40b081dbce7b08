using System.Collections.Generic;

namespace s4sogll
{
    /// <summary>
    /// The frame (fly bar) of a line array: its key, its outline, the points it is hung by, where its first element hangs (Anchor) and whether the
    /// array's tilt is fixed by it.
    /// </summary>
    public class RiggingFrame
    {
        public RiggingFrame(string name, eaba.Mesh outline, IList<RiggingPoint> points, s3.Point3D anchor)
        {
            Anchor = anchor;
            Name = name;
            Outline = outline;
            Points = points;
        }

        public string Name { get; }

        /// <summary>
        /// The frame's title in the system definition.
        /// </summary>
        public string Description { get; set; } = "";

        public eaba.Mesh Outline { get; }

        public IList<RiggingPoint> Points { get; }

        /// <summary>
        /// Where the first element hangs from the frame.
        /// </summary>
        public s3.Point3D Anchor { get; }

        public bool IsTiltLocked { get; set; }
    }
}
