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

        /// <summary>
        /// Whether boxes hang below the frame (flown) rather than stand on it (ground-stacked).
        /// </summary>
        public bool IsFlown { get; set; }

        /// <summary>
        /// The frame's start and end points (metres, frame coordinates: where it is picked up and where the first box
        /// attaches), its length in metres, its pin points and its outline; zero and empty where the system gives none.
        /// </summary>
        public s3.Point3D Start { get; set; } = new s3.Point3D();

        public s3.Point3D End { get; set; } = new s3.Point3D();

        public double Length { get; set; }

        public IList<s3.Point3D> PinPoints { get; set; } = new List<s3.Point3D>();

        public Mesh Mesh { get; set; } = new Mesh();
    }
}
