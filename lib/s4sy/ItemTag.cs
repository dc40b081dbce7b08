namespace s4sy
{
    /// <summary>
    /// A keyword of an item of the library; the library's search looks for the text in the tags.
    /// </summary>
    public class ItemTag
    {
        public ItemTag(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
