using System.Collections.Generic;
using Geometry;
using s4dtg;
using s4dti;

namespace s4dtd
{
    /// <summary>
    /// A gradient-filled area of a scene node, one paint per corner (002's edit shadows).
    /// </summary>
    public class mdbw : epgw
    {
        public mdbw(PathGeometry area, IList<IPaint> paints)
        {
            whew = area;
            whex = new List<IPaint>(paints);
        }

        public PathGeometry whew { get; }

        public IList<IPaint> whex { get; }

        public epgw mcmg()
        {
            return new mdbw(whew, whex);
        }
    }
}
