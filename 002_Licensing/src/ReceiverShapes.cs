/*
 * Defines a receiver's flag as five points: two base corners at height BaseWidth, two wider points
 * at TipHeight, and the apex at the origin. CreateShape returns them as a path geometry, and
 * OutlinePoints returns the same sequence for line drawing.
 */
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Defines the flag shape of a receiver.
    /// </summary>
    internal class ReceiverShapes
    {
        private const double TipHeight = 0.0027516666666666666;

        public const double BaseWidth = 0.00635;

        public const double HalfTipWidth = 0.0015875;

        private const double HalfBaseWidth = 0.0010583333333333332;

        /// <summary>
        /// Creates the flag shape as a path.
        /// </summary>
        /// <returns>The flag shape.</returns>
        public static Paths.PathGeometry CreateShape()
        {
            // The points run base left, base right, right wide point, apex, left wide point;
            // HalfTipWidth is larger than HalfBaseWidth, so the flag widens between base and apex
            // before it narrows to the apex.
            return new Paths.PathGeometry(new List<EventRunner.Point2D>
            {
                new EventRunner.Point2D(-HalfBaseWidth, BaseWidth),
                new EventRunner.Point2D(+HalfBaseWidth, BaseWidth),
                new EventRunner.Point2D(HalfTipWidth, TipHeight),
                new EventRunner.Point2D(0.0, 0.0),
                new EventRunner.Point2D(-HalfTipWidth, TipHeight),
            });
        }

        public static IList<EventRunner.Point2D> OutlinePoints()
        {
            // The first point is repeated at the end so that a line drawn through the list closes
            // the outline, since a plain point list has no closing segment.
            return new List<EventRunner.Point2D>
            {
                new EventRunner.Point2D(-HalfBaseWidth, BaseWidth),
                new EventRunner.Point2D(+HalfBaseWidth, BaseWidth),
                new EventRunner.Point2D(HalfTipWidth, TipHeight),
                new EventRunner.Point2D(0.0, 0.0),
                new EventRunner.Point2D(-HalfTipWidth, TipHeight),
                new EventRunner.Point2D(-HalfBaseWidth, BaseWidth),
            };
        }
    }
}
