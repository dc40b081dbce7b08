namespace Licensing
{
    /// <summary>
    /// The editor that ProviderFactory reads for an editable document; the diagnostics and the
    /// filter-state monitors take it as their sound source.
    /// </summary>
    internal interface IProvider : EditorBase
    {
    }
}
