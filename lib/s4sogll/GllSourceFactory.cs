namespace s4sogll
{
    /// <summary>
    /// The GLL source factory that the container registers for IGllSourceFactory; the interface has no members.
    /// </summary>
    public class GllSourceFactory : IGllSourceFactory
    {
    }
}
