using S4.Core;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// A text of a scene node (020 calls it LayerRef, 022 ephd): its anchor point, size, alignment to
    /// the anchor, font and the priority with which it stays shown where labels overlap; bfvc() gives a copy.
    /// </summary>
    public interface ILabel
    {
        string rpcl { get; }

        IPaint rpcm { get; }

        Justification rpcn { get; }

        bool rpco { get; }

        bool rpcp { get; }

        Point2D rpcq { get; }

        double rpcr { get; }

        LabelPosition rpcs { get; }

        /// <summary>Whether the text turns with its node.</summary>
        bool rpct { get; }

        int rpcu { get; }

        ILabel bfvc();
    }
}
