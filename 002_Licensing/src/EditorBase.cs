namespace Licensing
{
    /// <summary>
    /// A sound source's editor as the strip host keeps it per source (SourceRegistry.editors):
    /// listed as a panel model and disposed with its source.
    /// </summary>
    internal interface EditorBase : IPanelModel, System.IDisposable
    {
    }
}
