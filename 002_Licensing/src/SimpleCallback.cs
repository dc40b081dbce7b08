namespace Licensing
{
    /// <summary>
    /// Delegate with no arguments and no result.
    /// </summary>
    internal delegate void SimpleCallback();
}
