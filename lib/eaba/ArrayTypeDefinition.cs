namespace eaba
{
    /// <summary>
    /// A box (cabinet) type of a GLL system: its key (Name), its title, its inputs, its outline (Mesh) and the input
    /// configurations it can be fed by.
    /// </summary>
    public class ArrayTypeDefinition : uupg
    {
        public ArrayTypeDefinition(string name, string title, ReadOnlyItemList<BoxInput> inputs, ReadOnlyItemList<NodeConnection> connections, Mesh mesh)
        {
            Name = name;
            Title = title;
            Inputs = inputs;
            Connections = connections;
            Mesh = mesh;
        }

        /// <summary>
        /// The box's outline; empty when the system gives none.
        /// </summary>
        public Mesh Mesh { get; }

        public string Title { get; }

        public ReadOnlyItemList<BoxInput> Inputs { get; }

        public ReadOnlyItemList<NodeConnection> Connections { get; }
    }
}
