namespace Dsp
{
    /// <summary>
    /// Three selectable channels.
    /// </summary>
    public enum ChannelSelect
    {
        ChannelA,
        ChannelB,
        ChannelC
    }
}
