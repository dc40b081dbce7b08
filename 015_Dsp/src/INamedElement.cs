namespace s3
{
    /// <summary>
    /// A serializable item with a name, as held by named lists.
    /// </summary>
    public interface INamedElement : IBinarySerializable, INamed
    {
    }
}
