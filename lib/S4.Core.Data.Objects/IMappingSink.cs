namespace S4.Core.Data.Objects
{
    /// <summary>
    /// The agent that computes the level map of one audience zone (002's LevelMappingCalculation);
    /// the zone's coordinator stops it when the zone is removed.
    /// </summary>
    public interface IMappingSink
    {
        void Stop();
    }
}
