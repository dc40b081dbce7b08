using System;
using S4.Core;
using Geometry;
using S4.DrawingTwoD.Definitions;
using S4.DrawingTwoD.Generic;
namespace Licensing
{
     /// <summary>
     /// Hit test by distance to the area's origin, raising Changed when the area reports Stopped.
     /// </summary>
     internal class CoverageAreaHitTestShape : HighlightShapeBase, Curve, IDisposable
     {
          private readonly IVoiceHandle coverageArea;
          public CoverageAreaHitTestShape( IVoiceHandle coverageArea)
          {
               if( coverageArea == null)
                    throw new System.ArgumentNullException( "coverageArea");
               this.coverageArea = coverageArea;
               // This subscription keeps the shape reachable from the area until Dispose removes
               // it.
               this.coverageArea.Stopped += OnStopped;
          }
          private void OnStopped()
          {
               EventRaiser.Raise( Changed);
          }
          public Point2D HitTest( Point2D point)
          {
               // A zero point means a hit; a miss returns (2, 0).
               if( GeometryHelper3.IsNear( this.coverageArea.Origin, point))
                    return Point2D.Zero();
               return new Point2D( 2.0, 0.0);
          }
          public double Rotation
          {
               get { return 0.0; }
          }
          public Alignment2 Fill
          {
               get { return 0; }
          }
          public Alignment2 Stroke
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
