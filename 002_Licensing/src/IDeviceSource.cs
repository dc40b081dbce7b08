namespace Licensing
{
    internal interface IDeviceSource
    {
        /// <summary>
        /// Exposes the host sink.
        /// </summary>
        s4un.IUnitSink Host { get; }
    }
}
