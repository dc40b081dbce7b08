namespace Highlighting
{
    using System;
    using System.Collections.Generic;
    using s4dgi;

    /// <summary>
    /// Class implementing a surface given by colored vertices.
    /// </summary>
    public class WeightedSurface : IWeightedSurface, IGeometry
    {
        /// <summary>
        /// The sequence is kept as given and is not enumerated here, so a lazy sequence is
        /// evaluated each time it is read.
        /// </summary>
        private readonly IEnumerable<IColoredVertex> coloredVertices;
        private readonly double tolerance;
        private readonly ulong version;
        private readonly int count;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeightedSurface"/> class.
        /// </summary>
        /// <param name="tolerance">The tolerance.</param>
        /// <param name="coloredVertices">The colored vertices.</param>
        /// <param name="version">The version.</param>
        /// <param name="count">The count.</param>
        public WeightedSurface(double tolerance, IEnumerable<IColoredVertex> coloredVertices, ulong version, int count)
        {
            // Count and version are taken from the caller and never checked against the vertices.
            this.tolerance = tolerance;
            this.coloredVertices = coloredVertices;
            this.version = version;
            this.count = count;
        }

        public IEnumerable<IColoredVertex> ColoredVertices { get { return this.coloredVertices; } }

        public double Tolerance { get { return this.tolerance; } }

        public ulong Version { get { return this.version; } }

        public int Count { get { return this.count; } }

        public event Action Changed;

        public event Action Invalidated;
    }
}
