/*
 * Lazily converts each point of a PathGeometry, in index order, into a System.Drawing PointF by
 * narrowing its double X and Y to float.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using S4.Core;
using Geometry;

namespace Licensing
{
    public static class PointExtensions
    {
        public static IEnumerable<PointF> ToPoints( this PathGeometry path )
        {
            for ( int i = 0; i < path.Count; ++i )
            {
                Point2D point = path[ i ];

                yield return new PointF( Convert.ToSingle( point.X ), // X
                                         Convert.ToSingle( point.Y ) ); // Y
            }
        }
    }
}
