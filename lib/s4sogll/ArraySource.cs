namespace s4sogll
{
    /// <summary>
    /// The source definition of a line array or cluster: the one that leads the list of its elements.
    /// </summary>
    public class ArraySource : SourceDefinition
    {
        public ArraySource(string name) : base(name)
        {
        }
    }
}
