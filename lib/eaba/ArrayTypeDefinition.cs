namespace eaba
{
    /// <summary>
    /// A box (cabinet) type of a GLL system: its key (Name), its title and the input configurations it can be fed by.
    /// </summary>
    public class ArrayTypeDefinition : uupg
    {
        public ArrayTypeDefinition(string name, string title, ReadOnlyItemList<NodeConnection> connections)
        {
            Name = name;
            Title = title;
            Connections = connections;
        }

        public string Title { get; }

        public ReadOnlyItemList<NodeConnection> Connections { get; }
    }
}
