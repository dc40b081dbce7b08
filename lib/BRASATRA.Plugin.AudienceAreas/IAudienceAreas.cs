namespace BRASATRA.Plugin.AudienceAreas
{
    /// <summary>
    /// The audience areas of the open project, handed to plug-ins.
    /// </summary>
    public interface IAudienceAreas
    {
        /// <summary>A snapshot of the areas and groups as they stand now.</summary>
        IAudienceAreasConfiguration GetCurrentConfiguration();
    }
}
