using S4.Core;
using s4dtg;
using s4dti;

namespace s4dtd
{
    /// <summary>
    /// A text of a scene node (002): what it says, where, in which paint, size, alignment and font.
    /// </summary>
    public class TextLabel : ILabel
    {
        public TextLabel(string text, Point2D position, IPaint color, double size, LabelPosition alignment, bool rotates, Justification font, bool bold, bool italic, int priority)
        {
            rpcl = text;
            rpcq = position;
            rpcm = color;
            rpcr = size;
            rpcs = alignment;
            rpct = rotates;
            rpcn = font;
            rpco = bold;
            rpcp = italic;
            rpcu = priority;
        }

        public string rpcl { get; set; }

        public IPaint rpcm { get; set; }

        public Justification rpcn { get; set; }

        public bool rpco { get; set; }

        public bool rpcp { get; set; }

        public Point2D rpcq { get; set; }

        public double rpcr { get; set; }

        public LabelPosition rpcs { get; set; }

        public bool rpct { get; set; }

        public int rpcu { get; set; }

        public ILabel bfvc()
        {
            return new TextLabel(rpcl, rpcq, rpcm, rpcr, rpcs, rpct, rpcn, rpco, rpcp, rpcu);
        }
    }
}
