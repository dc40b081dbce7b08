namespace eaba
{
    /// <summary>
    /// A filter library entry of a GLL system: its key (Name), its title and the filters (Parameters) that a box input set to it can take.
    /// </summary>
    public class LibraryEntry : uupg
    {
        public LibraryEntry(string name, string title, ParameterList parameters)
        {
            Name = name;
            Title = title;
            Parameters = parameters;
        }

        public string Title { get; }

        public ParameterList Parameters { get; }
    }
}
