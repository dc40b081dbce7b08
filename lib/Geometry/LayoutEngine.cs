using System;

namespace Geometry
{
    /// <summary>
    /// A scene node's placement (002's Paths.LayoutEngine, a node's Layout): its frame wnhp, and the
    /// mapping from the node's points to world points, alone (pcfp()) or below a parent's (pcfp(parent)).
    /// </summary>
    public class LayoutEngine
    {
        public Frame2D wnhp { get; } = new Frame2D();

        public IMapping pcfp()
        {
            return new ChainedMapping(null, wnhp);
        }

        public IMapping pcfp(IMapping parent)
        {
            return new ChainedMapping(parent, wnhp);
        }

        /// <summary>
        /// Reads the frame at each call, so a mapping follows later moves of the node.
        /// </summary>
        private class ChainedMapping : IMapping
        {
            private readonly IMapping parent;

            private readonly Frame2D frame;

            public ChainedMapping(IMapping parent, Frame2D frame)
            {
                this.parent = parent;
                this.frame = frame;
            }

            public S4.Core.Point2D Map(S4.Core.Point2D point)
            {
                var local = frame.Map(point);
                return parent == null ? local : parent.Map(local);
            }

            public S4.Core.Point2D Unmap(S4.Core.Point2D point)
            {
                return frame.Unmap(parent == null ? point : parent.Unmap(point));
            }
        }
    }
}
