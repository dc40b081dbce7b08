/// <summary>
/// A persisted coordinate system: Forward maps a point into it, Inverse back out, and Changed
/// tells that both may give other results now.
/// </summary>
public interface ICoordinateSystem : Geometry.ITransformable, Geometry.CacheItem
{
    event System.Action Changed;
}
