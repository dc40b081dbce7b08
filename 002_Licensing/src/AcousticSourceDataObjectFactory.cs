namespace Licensing
{
  /// <summary>
  /// <see cref="IResolverFactory2"/> for <see cref="IExportableNode"/> (<see cref="ISourceGroup"/>).
  /// </summary>
  public class AcousticSourceDataObjectFactory : IResolverFactory2
  {
    /// <summary>
    /// Wraps each source in a new data object; a null source makes the constructor throw
    /// ArgumentNullException.
    /// </summary>
    public IExportableNode Create(ISourceGroup acousticSource)
    {
      return new AcousticSourceDataObject(acousticSource);
    }
  }
}
