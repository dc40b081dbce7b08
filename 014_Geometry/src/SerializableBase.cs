namespace Geometry
{
    /// <summary>
    /// The persisted type name under which ObjectSerializer registers and creates the object.
    /// </summary>
    public interface SerializableBase
    {
        string TypeName { get; }
    }
}
