using System.Collections.Generic;
using System.Linq;

namespace eaba
{
    /// <summary>
    /// The outline of a loudspeaker: points, the edges between them and the closed loops (faces) they form.
    /// </summary>
    public class Mesh
    {
        public ItemCollection Points { get; } = new ItemCollection();

        public EdgeList Edges { get; } = new EdgeList();

        public List<Cycle> Cycles { get; } = new List<Cycle>();

        /// <summary>
        /// A deep copy, so that its points and edges can be moved or remapped without changing this mesh.
        /// </summary>
        public Mesh Clone()
        {
            var copy = new Mesh();
            copy.Points.AddRange(Points.Select(p => new ItemLayer(p.Name, p[0], p[1], p[2]) { IsMirrored = p.IsMirrored }));
            copy.Edges.AddRange(Edges.Select(e => new Edge(e.Name, e.Points[0], e.Points[1]) { IsMirrored = e.IsMirrored }));
            copy.Cycles.AddRange(Cycles.Select(c => new Cycle(c.Name, (int[])c.Points.Clone())));
            return copy;
        }
    }
}
