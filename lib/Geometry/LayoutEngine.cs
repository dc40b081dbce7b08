using System;

namespace Geometry
{
    /// <summary>
    /// A scene node's placement (002's Paths.LayoutEngine, a node's Layout): its frame Frame, and the
    /// mapping from the node's points to world points, alone (WorldMapping()) or below a parent's (WorldMapping(parent)).
    /// </summary>
    public class LayoutEngine
    {
        public Frame2D Frame { get; } = new Frame2D();

        public IMapping WorldMapping()
        {
            return new ChainedMapping(null, Frame);
        }

        public IMapping WorldMapping(IMapping parent)
        {
            return new ChainedMapping(parent, Frame);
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
