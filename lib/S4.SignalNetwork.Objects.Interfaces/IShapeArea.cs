namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// One audience area: the key of its shape and its display name. (002's ShapeArea also gives
    /// its surface as triangles, Polygons, over 002's CurveSegment, which nothing defines yet.)
    /// </summary>
    public interface IShapeArea
    {
        ulong Key { get; }

        string Name { get; }
    }
}
