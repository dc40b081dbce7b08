using System.Collections.Generic;

namespace s4sogll
{
    /// <summary>
    /// How a line array hangs: its elements in hanging order, its height, the aim of its placement and the
    /// frame (rigging) it hangs from.
    /// </summary>
    public class ArrayLayout
    {
        private readonly ProjectDefinition definition;

        public ArrayLayout(ProjectDefinition definition, Rigging rigging)
        {
            this.definition = definition;
            Rigging = rigging;
        }

        public IList<TimedSample> Elements => definition.Elements;

        public int ElementCount => definition.ElementCount;

        public double Height => definition.Height;

        public s3.Point3D Orientation => definition.Placement?.Orientation ?? new s3.Point3D();

        public Rigging Rigging { get; }
    }
}
