/*
 * Names three selectable channels, which IChannelSource exposes through its Channel property.
 */
namespace s3
{
    public enum ChannelSelect
    {
        ChannelA,
        ChannelB,
        ChannelC
    }
}
