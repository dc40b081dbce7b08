namespace s4fgi
{
    /// <summary>A channel entry as a speaker view lists it.</summary>
    public interface IChannelItem
    {
        string Key { get; }
        string DisplayText { get; }
    }
}
