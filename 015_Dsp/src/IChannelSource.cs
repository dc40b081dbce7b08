using Dsp;

namespace Dsp
{
    /// <summary>
    /// Reports which channel an object uses.
    /// </summary>
    public interface IChannelSource
    {

        ChannelSelect Channel
        {
            get;
        }
    }
}
