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

        /// <summary>
        /// The box's opening (coverage) angles in degrees: horizontal, vertical; 0 where the system gives none.
        /// </summary>
        public s3.Point3D Coverage { get; set; } = new s3.Point3D();

        /// <summary>
        /// The box's weight in kilograms; 0 when the system gives none.
        /// </summary>
        public double Weight { get; set; }

        /// <summary>
        /// The box's top rigging point (where it hangs from the frame or the box above) and bottom one (where the box
        /// below attaches), in metres in the box's own coordinates; zero where the system gives none.
        /// </summary>
        public s3.Point3D RiggingStart { get; set; } = new s3.Point3D();

        public s3.Point3D RiggingEnd { get; set; } = new s3.Point3D();

        public ReadOnlyItemList<BoxInput> Inputs { get; }

        public ReadOnlyItemList<NodeConnection> Connections { get; }
    }
}
