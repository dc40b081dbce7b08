/*
 * Creates a new hit-test shape for each coverage area passed in; the factory itself holds no
 * state.
 */
using System.ComponentModel.Composition;
namespace Licensing
{
     [Export]
     internal class CoverageAreaHitTestShapeFactory :  IMeasureProvider
     {
          public HighlightShapeBase CreateShape(IVoiceHandle coverageArea)
          {
               return new CoverageAreaHitTestShape( coverageArea);
          }
     }
}
