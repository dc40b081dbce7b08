using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// What a QFlex export writes: the project title, author, venue and comment, and the cabinets.
    /// </summary>
    internal class WriterSettings
    {
        public WriterSettings(string title, string author, string venue, string comment, List<ChannelEntry> cabinets)
        {
            Title = title;
            Author = author;
            Venue = venue;
            Comment = comment;
            Cabinets = cabinets;
        }

        public string Title { get; }

        public string Author { get; }

        public string Venue { get; }

        public string Comment { get; }

        public List<ChannelEntry> Cabinets { get; }
    }
}
