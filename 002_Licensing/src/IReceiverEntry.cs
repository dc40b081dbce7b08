namespace Licensing
{
    /// <summary>
    /// One receiver of a receiver site, by its label and the id the settings keep.
    /// </summary>
    internal interface IReceiverEntry
    {
        string Label { get; }

        ulong Id { get; }
    }
}
