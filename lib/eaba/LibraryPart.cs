namespace eaba
{
    /// <summary>
    /// One filter that a filter library entry of a GLL system offers: its key (Name), its title and its filter bank.
    /// </summary>
    public class LibraryPart : uupg
    {
        public LibraryPart(string name, string title, s3.MixerChannel filterBank)
        {
            Name = name;
            Title = title;
            FilterBank = filterBank;
        }

        public string Title { get; }

        public s3.MixerChannel FilterBank { get; }
    }
}
