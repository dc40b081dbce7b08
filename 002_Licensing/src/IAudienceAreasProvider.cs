/*
 * Factory with one method that creates a plugin audience-areas object.
 */
namespace Licensing
{
    internal interface IAudienceAreasProvider
    {
        BRASATRA.Plugin.AudienceAreas.IAudienceAreas CreateAudienceAreas();
    }
}
