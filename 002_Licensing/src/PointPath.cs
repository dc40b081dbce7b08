/*
 * Collects points for one path in insertion order.
 */
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Ordered list of points forming a path.
    /// </summary>
    internal class PointPath
    {
        /// <summary>
        /// Returns the internal list itself, so changes made through it are seen by every holder of
        /// the path.
        /// </summary>
        public IList<EventRunner.Point2D> Points
        {
            get
            {
                return m_points;
            }
        }

        public void AddPoint(EventRunner.Point2D point)
        {
            m_points.Add(point);
        }

        public EventRunner.Point2D LastPoint
        {
            get
            {
                // On an empty path the index is -1, and List throws ArgumentOutOfRangeException.
                return m_points[m_points.Count - 1];
            }
        }

        private readonly List<EventRunner.Point2D> m_points = new List<EventRunner.Point2D>();
    }
}
