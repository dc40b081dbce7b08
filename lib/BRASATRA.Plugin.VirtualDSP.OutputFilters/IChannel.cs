namespace BRASATRA.Plugin.VirtualDSP.OutputFilters
{
    /// <summary>
    /// An output channel: the box it feeds and that box's input.
    /// </summary>
    public interface IChannel
    {
        int BoxIndex { get; }
        int InputIndex { get; }
    }
}
