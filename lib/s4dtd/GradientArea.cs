using System.Collections.Generic;
using Geometry;
using s4dtg;
using s4dti;

namespace s4dtd
{
    /// <summary>
    /// A gradient-filled area of a scene node, one paint per corner (002's edit shadows).
    /// </summary>
    public class GradientArea : IGradientArea
    {
        public GradientArea(PathGeometry area, IList<IPaint> paints)
        {
            Area = area;
            Paints = new List<IPaint>(paints);
        }

        public PathGeometry Area { get; }

        public IList<IPaint> Paints { get; }

        public IGradientArea Clone()
        {
            return new GradientArea(Area, Paints);
        }
    }
}
