using System.Collections.Generic;
using Geometry;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// An area filled with a gradient from its first corner's paint to one paint per corner; Clone()
    /// gives a copy.
    /// </summary>
    public interface IGradientArea
    {
        PathGeometry Area { get; }

        IList<IPaint> Paints { get; }

        IGradientArea Clone();
    }
}
