/*
 * Ties hovering over a coverage area to the shared highlighted-area holder. Entering the shape
 * passes the area's tag to Assign, and leaving passes the same tag to Accept. The hover frame is a
 * shape built once per handler by the injected factory for the same area, and Dispose passes
 * disposal on to it.
 */
using System;
using S4.Core;
using s4dtd;
using ChartEditor;
namespace Licensing
{
     internal class CoverageAreaHoverHandler : EditToolBase, DisposableResource, ICellBehavior, IDisposable
     {
          private readonly IVoiceHandle coverageArea;
          private readonly IValueHolder3 highlightedCoverageArea;
          private HighlightShapeBase shape;
          public CoverageAreaHoverHandler( IVoiceHandle coverageArea, IValueHolder3 highlightedCoverageArea, IMeasureProvider shapeFactory)
               : base(new ActionButton( "highlight coverage area on hover", ActionKind.Hover))
          {
               if( coverageArea == null)
                    throw new System.ArgumentNullException( "coverageArea");
               if( highlightedCoverageArea == null)
                    throw new System.ArgumentNullException( "highlightedCoverageArea");
               if( shapeFactory == null)
                    throw new System.ArgumentNullException( "coverageAreaEditHandleShapeFactory");
               this.coverageArea = coverageArea;
               this.highlightedCoverageArea = highlightedCoverageArea;
               // The shape is created for this handler alone and lives until Dispose.
               this.shape = shapeFactory.CreateShape( this.coverageArea);
          }
          public override void OnEntered(ObjectId id, Point2D point)
          {
               this.highlightedCoverageArea.Assign( this.coverageArea.Tag);
          }
          public override void OnLeft(ObjectId id, Point2D point)
          {
               // Leaving calls Accept with the same tag that entering passed to Assign.
               this.highlightedCoverageArea.Accept( this.coverageArea.Tag);
          }
          public override Curve Frame
          {
               get { return this.shape; }
          }
          public void Dispose()
          {
               // Disposing the shape removes its Stopped subscription on the coverage area.
               this.shape.Dispose();
          }
     }
}
