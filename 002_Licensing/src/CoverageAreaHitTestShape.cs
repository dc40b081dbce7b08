/*
 * Serves as the frame curve of a coverage area's hover handler. The constructor subscribes to the
 * area's Stopped event and Dispose removes that handler, so the area's event stops referencing the
 * shape only once it is disposed.
 */
using System;
using System.Linq;
using S4.Core;
using Geometry;
using s4dtd;
using s4dtg;
namespace Licensing
{
     /// <summary>
     /// Hit test against the area's outline, raising Changed when the area reports Stopped.
     /// </summary>
     internal class CoverageAreaHitTestShape : HighlightShapeBase, Curve, IDisposable
     {
          private readonly IVoiceHandle coverageArea;
          public CoverageAreaHitTestShape( IVoiceHandle coverageArea)
          {
               if( coverageArea == null)
                    throw new System.ArgumentNullException( "coverageArea");
               this.coverageArea = coverageArea;
               this.coverageArea.Stopped += OnStopped;
          }
          private void OnStopped()
          {
               EventRaiser.Raise( Changed);
          }
          public Point2D Transform( Point2D point)
          {
               Paths.PathGeometry outline = this.coverageArea.Origin;
               // Reads the outline at call time and converts the point and each outline vertex to
               // single-precision PointF before the polygon test, so precision beyond float is
               // dropped.
               if( Paths.GeometryMath.IsPointInPolygon( new System.Drawing.PointF( (float)point.X, (float)point.Y), Enumerable.Range( 0, outline.Count).Select( i => new System.Drawing.PointF( (float)outline[i].X, (float)outline[i].Y)).ToArray()))
                    return Point2D.Zero();
               return new Point2D( 2.0, 0.0);
          }
          public double Angle
          {
               get { return 0.0; }
          }
          public s4dtg.Alignment2 Priority
          {
               get { return 0; }
          }
          public s4dtg.Alignment2 Kind
          {
               get { return 0; }
          }
          public event Action Changed;
          public void Dispose()
          {
               this.coverageArea.Stopped -= OnStopped;
          }
     }
}
