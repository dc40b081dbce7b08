/*
 * Creates a coverage area view model per area and passes each the same highlighted-area holder,
 * layer info and hover handler factory, so all view models share one highlight state and one layer
 * source.
 */
namespace Licensing
{
     internal class CoverageAreaViewModelFactory : IPageMapper<IVoiceHandle>
     {
          private readonly IValueHolder3 highlightedCoverageArea;
          private readonly IIntMap layerInfo;
          private readonly ILayoutEngine hoverHandlerFactory;
          public CoverageAreaViewModelFactory( IValueHolder3 highlightedCoverageArea,  IIntMap layerInfo, ILayoutEngine hoverHandlerFactory){ this.highlightedCoverageArea = highlightedCoverageArea; this.layerInfo = layerInfo; this.hoverHandlerFactory = hoverHandlerFactory;}
          public ISession2 CreateViewModel(IVoiceHandle coverageArea)
          {
               return new CoverageAreaViewModel( coverageArea, highlightedCoverageArea, layerInfo, hoverHandlerFactory);
          }
     }
}
