/*
 * Describes an axis-aligned rectangle from an origin corner plus a width and depth, or from two
 * opposite corners. It precomputes the four corners and the edge coordinates once in the
 * constructor and exposes them read-only.
 */
namespace Licensing
{
    public class SurfaceGeometry
    {
        private EventRunner.Point2D topCorner;
        private EventRunner.Point2D farCorner;
        private EventRunner.Point2D origin;
        private EventRunner.Point2D sideCorner;

        private double top;
        private double left;
        private double bottom;
        private double right;

        private double width;
        private double depth;

        /// <summary>
        /// Width and depth are the differences between the corners; for example, origin (1,2) and
        /// far corner (4,6) give width 3 and depth 4.
        /// </summary>
        public SurfaceGeometry(EventRunner.Point2D origin, EventRunner.Point2D farCorner) : this(origin, farCorner.X - origin.X, farCorner.Y - origin.Y)
        {
        }

        public SurfaceGeometry(EventRunner.Point2D origin, double width, double depth)
        {
            Origin = origin;
            // TopCorner is depth along Y from the origin and SideCorner is width along X. With
            // origin (1,2), width 3 and depth 4, that gives TopCorner (1,6), SideCorner (4,2) and
            // FarCorner (4,6).
            TopCorner = origin + new EventRunner.Point2D(0.0, depth);
            SideCorner = origin + new EventRunner.Point2D(width, 0.0);
            FarCorner = origin + new EventRunner.Point2D(width, depth);

            Width = width;
            Depth = depth;

            // Top and Bottom take their Y values from TopCorner and Origin, and Left and Right
            // take their X values from TopCorner and FarCorner, giving 6, 2, 1 and 4 in the
            // example. Negative sizes are not normalized, so Left can exceed Right and Bottom can
            // exceed Top.
            Top = TopCorner.Y;
            Bottom = Origin.Y;

            Left = TopCorner.X;
            Right = FarCorner.X;
        }

        public EventRunner.Point2D TopCorner
        {
            get { return topCorner; }
            private set { topCorner = value; }
        }

        public EventRunner.Point2D FarCorner
        {
            get { return farCorner; }
            private set { farCorner = value; }
        }

        public EventRunner.Point2D Origin
        {
            get { return origin; }
            private set { origin = value; }
        }

        public EventRunner.Point2D SideCorner
        {
            get { return sideCorner; }
            private set { sideCorner = value; }
        }

        public double Top
        {
            get { return top; }
            private set { top = value; }
        }

        public double Left
        {
            get { return left; }
            private set { left = value; }
        }

        public double Bottom
        {
            get { return bottom; }
            private set { bottom = value; }
        }

        public double Right
        {
            get { return right; }
            private set { right = value; }
        }

        public double Width
        {
            get { return width; }
            private set { width = value; }
        }

        public double Depth
        {
            get { return depth; }
            private set { depth = value; }
        }
    }
}
