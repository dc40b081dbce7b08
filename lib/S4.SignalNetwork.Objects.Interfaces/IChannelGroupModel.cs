namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The channel groups an optimisation works on; the program's model (a route set) says which
    /// sessions and which frequency span.
    /// </summary>
    public interface IChannelGroupModel
    {
    }
}
