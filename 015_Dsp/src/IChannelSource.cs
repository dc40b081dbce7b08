/*
 * Exposes, read-only, the ChannelSelect value an object is bound to.
 */
using s3;

namespace s3
{
    public interface IChannelSource
    {

        ChannelSelect Channel
        {
            get;
        }
    }
}
