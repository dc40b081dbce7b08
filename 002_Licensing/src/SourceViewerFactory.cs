namespace Licensing
{
    /// <summary>
    /// Hands out the delay scope (SourceViewer) of a sound source's project under the global network.
    /// </summary>
    internal class SourceViewerFactory : IScopeFactory
    {
        public IScope CreateScope(GlobalNetwork network, ISoundProject project)
        {
            return new SourceViewer(network, project);
        }
    }
}
