namespace s4sogll
{
    /// <summary>
    /// A source that a loudspeaker project defines (one a project for a single array); the editor
    /// shows a lead entry for it when the project holds exactly one.
    /// </summary>
    public class SourceDefinition
    {
        public SourceDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
