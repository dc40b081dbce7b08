/*
 * Builds one hover handler per coverage area and hands each the single shape factory injected
 * here, so every handler creates its own shape from that factory.
 */
using System.ComponentModel.Composition;
namespace Licensing
{
     [Export]
     internal class CoverageAreaHoverHandlerFactory : ILayoutEngine
     {
          private readonly IMeasureProvider shapeFactory;
          public CoverageAreaHoverHandlerFactory( IMeasureProvider shapeFactory) { this.shapeFactory = shapeFactory;}
          public DisposableResource CreateHoverHandler(IVoiceHandle coverageArea, IValueHolder3 highlightedCoverageArea)
          {
               return new CoverageAreaHoverHandler( coverageArea, highlightedCoverageArea, this.shapeFactory);
          }
     }
}
