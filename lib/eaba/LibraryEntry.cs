namespace eaba
{
    /// <summary>
    /// A filter library entry of a GLL system: the filters (Parameters) that a box input set to it can take.
    /// </summary>
    public class LibraryEntry : uupg
    {
        public LibraryEntry(string name, ParameterList parameters)
        {
            Name = name;
            Parameters = parameters;
        }

        public ParameterList Parameters { get; }
    }
}
