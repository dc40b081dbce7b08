namespace s4sogll
{
    /// <summary>
    /// Builds the GLL definition of a loudspeaker, a cluster or a line array from a system definition.
    /// </summary>
    public class SourceBuilder
    {
        public EngineHandle CreateLoudspeaker(eaba.License definition)
        {
            return new EngineHandle(definition);
        }

        public ClusterBlock CreateCluster(eaba.License definition)
        {
            return new ClusterBlock(definition);
        }

        public LinearrayBlock CreateLinearray(eaba.License definition)
        {
            return new LinearrayBlock(definition);
        }
    }
}
