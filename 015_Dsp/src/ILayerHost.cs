namespace s3
{
    /// <summary>
    /// What holds the layers that painters draw into.
    /// </summary>
    public interface ILayerHost
    {
    }
}
