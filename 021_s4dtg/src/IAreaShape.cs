using Geometry;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// A filled area without outline of a scene node (002's ArcShape; 022 calls it epgx); Clone() gives
    /// a copy.
    /// </summary>
    public interface IAreaShape
    {
        PathGeometry Area { get; }

        IPaint Color { get; }

        IAreaShape Clone();
    }
}
