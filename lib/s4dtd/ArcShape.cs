using Geometry;
using s4dtg;
using s4dti;

namespace s4dtd
{
    /// <summary>
    /// A filled area of a scene node (002's markers, arrow heads and boxes).
    /// </summary>
    public class ArcShape : IAreaShape
    {
        public ArcShape(IPaint color, PathGeometry area)
        {
            Color = color;
            Area = area;
        }

        public PathGeometry Area { get; }

        public IPaint Color { get; set; }

        public IAreaShape Clone()
        {
            return new ArcShape(Color, Area);
        }
    }
}
