using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// Defines a set of static triangulation functions.
    /// </summary>
    public class Triangulation
    {
        #region Public methods
        /// <summary>
        /// Creates a fan of triangles around the first point of the provided polygon.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static IList<Triangle2D> BuildTriangles(Polygon points)
        {
            var triangles = new List<Triangle2D>();
            // Starting at 2 means a polygon with fewer than three points yields an empty list. A
            // fan is only correct for convex polygons or polygons star-shaped around point 0.
            int index = 2;
            while (index < points.Count)
            {
                var t = new Triangle2D();
                t[0] = points[0];
                t[1] = points[index - 1];
                t[2] = points[index];
                triangles.Add(t);
                index++;
            }

            return triangles;
        }

        /// <summary>
        /// Creates the vertex index triples of a fan of triangles around the first point of the provided polygon.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static IList<Tuple<int, int, int>> BuildFanIndices(Polygon points)
        {
            var triangles = new List<Tuple<int, int, int>>();
            int index = 2;
            while (index < points.Count)
            {
                // For example, 5 points give (0,1,2), (0,2,3) and (0,3,4): Count - 2 triangles.
                Tuple<int, int, int> t = new Tuple<int, int, int>(0, index - 1, index);
                triangles.Add(t);
                index++;
            }

            return triangles;
        }
        #endregion
    }
}
