/*
 * Hands every audience-areas object it creates the same group series and document state given to
 * the constructor, so each new AudienceAreasProvider shares those two objects.
 */
namespace Licensing
{
  using BRASATRA.Plugin.AudienceAreas;

  internal class AudienceAreasFactory : IAudienceAreasProvider
  {
    private readonly IObservableSeries<IGroupNode2> groups;
    private readonly IDocumentState documentState;

    public AudienceAreasFactory(IObservableSeries<IGroupNode2> groups, IDocumentState documentState)
    {
      this.groups = groups;
      this.documentState = documentState;
    }

    public IAudienceAreas CreateAudienceAreas()
    {
      return new AudienceAreasProvider(this.groups, this.documentState);
    }
  }
}
