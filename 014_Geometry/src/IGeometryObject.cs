namespace Geometry
{
    /// <summary>
    /// An object that the serializer tells apart by its id, so an instance reached under several
    /// keys is written once.
    /// </summary>
    public interface IGeometryObject
    {
        UniqueId Metadata { get; }
    }
}
