using System.Collections.Generic;

namespace eaba
{
    /// <summary>
    /// A frame (rigging type) of a GLL line-array system: its key (Name), its title and the box types hung from it
    /// by default, top down.
    /// </summary>
    public class ItemEntry : uupg
    {
        public ItemEntry(string name, string title, IList<string> defaultBoxes)
        {
            Name = name;
            Title = title;
            DefaultBoxes = defaultBoxes;
        }

        public string Title { get; }

        public IList<string> DefaultBoxes { get; }
    }
}
