namespace eaba
{
    /// <summary>
    /// One filter that a filter library entry of a GLL system offers, by its name.
    /// </summary>
    public class LibraryPart : uupg
    {
        public LibraryPart(string name)
        {
            Name = name;
        }
    }
}
