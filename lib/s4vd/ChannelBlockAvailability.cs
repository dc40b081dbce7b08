namespace s4vd
{
    /// <summary>
    /// Whether a DSP offers a channel block as an option (051 describes every channel so).
    /// </summary>
    public enum ChannelBlockAvailability
    {
        OPTIONAL
    }
}
