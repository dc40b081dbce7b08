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
            tbup = color;
            tbuo = area;
        }

        public PathGeometry tbuo { get; }

        public IPaint tbup { get; set; }

        public IAreaShape cxkq()
        {
            return new ArcShape(tbup, tbuo);
        }
    }
}
