/*
 * ControlHost adds the given grid nodes to the resource provider's visual collection when it is
 * constructed and reports the provider's pointer state as its mode. ZoomEditMode registers a
 * ZoomDragMode under map.Dimension0B. NoOpEditState is a placeholder curve with fixed answers:
 * angle 0, Priority and Kind both Data, and a Transform that maps every point to the origin.
 */
namespace Licensing
{
    class ControlHost : IRouteProvider
    {
        private readonly IResourceProvider resources;
        public ControlHost(
            IResourceProvider resources,
            System.Collections.Generic.IEnumerable<Canvas2D.IGridNode> nodes)
        {
            this.resources = resources;
            // The nodes are added once here; nothing in this class removes them.
            this.resources.Source().AddNodes(nodes);
        }
        public s4dtg.PointerInfo Mode()
        {
            return resources.AsState();
        }
    }
    class ZoomEditMode : TreeNode2
    {
        public ZoomEditMode(
            IIntMap map,
            IPanelController controller,
            IProfileHolder profile)
            : base(
                map.Dimension0B,
                new ZoomDragMode(
                    controller,
                    profile))
        {
        }
    }
    class NoOpEditState : Canvas2D.Curve
    {
        double Canvas2D.Curve.Angle
        {
            get { return 0; }
        }
        private System.Action changed;
        /// <summary>
        /// Handlers are stored with Delegate.Combine and Delegate.Remove, but nothing in this class
        /// raises the event.
        /// </summary>
        event System.Action Canvas2D.Curve.Changed
        {
            add { changed = (System.Action)System.Delegate.Combine(changed, value); }
            remove
            {
                changed = (System.Action)System.Delegate.Remove(changed, value);
            }
        }
        s4dtg.Alignment2 Canvas2D.Curve.Priority
        {
            get { return s4dtg.Alignment2.Data; }
        }
        s4dtg.Alignment2 Canvas2D.Curve.Kind
        {
            get { return s4dtg.Alignment2.Data; }
        }
        /// <summary>
        /// Returns (0, 0) whatever point is passed in.
        /// </summary>
        EventRunner.Point2D Canvas2D.Curve.Transform(EventRunner.Point2D point)
        {
            return new EventRunner.Point2D(0d, 0d);
        }
    }
}
