using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Numerics;

namespace Geometry
{
    /// <summary>
    /// Defines a bounding box using Minimum-X, Maximum-X, Minimum-Z, Maximum-Z, Minimum-Y, Maximum-Y.
    /// </summary>
    public class BoundingBox3D
    {
        #region Constructors
        /// <summary>
        /// Constructs a bounding box.
        /// </summary>
        /// <param name="points">The provided points.</param>
        public BoundingBox3D(IEnumerable<Vector3> points)
        {
            ArgumentGuard.ThrowIfNullNamed(points, "points");

            // Without at least one point the min and max below would stay at their starting
            // values.
            if (!points.Any())
                throw new ArgumentException("There must be at least one point to create a BoundingBox3D instance from.");

            // Each minimum starts at MaxValue and each maximum at MinValue so that the first point
            // replaces them.
            this.MinX = double.MaxValue;
            this.MaxX = double.MinValue;

            this.MinY = double.MaxValue;
            this.MaxY = double.MinValue;

            this.MinZ = double.MaxValue;
            this.MaxZ = double.MinValue;

            // Points are enumerated again after Any(), so a lazy sequence is evaluated twice.
            foreach (var point in points)
            {
                this.MinX = Math.Min(this.MinX, point.X);
                this.MaxX = Math.Max(this.MaxX, point.X);

                this.MinY = Math.Min(this.MinY, point.Y);
                this.MaxY = Math.Max(this.MaxY, point.Y);

                this.MinZ = Math.Min(this.MinZ, point.Z);
                this.MaxZ = Math.Max(this.MaxZ, point.Z);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the maximum y coordinate.
        /// </summary>
        public double MaxY { get; private set; }

        /// <summary>
        /// Gets the minimum y coordinate.
        /// </summary>
        public double MinY { get; private set; }

        /// <summary>
        /// Gets the maximum z coordinate.
        /// </summary>
        public double MaxZ { get; private set; }

        /// <summary>
        /// Gets the minimum z coordinate.
        /// </summary>
        public double MinZ { get; private set; }

        /// <summary>
        /// Gets the maximum x coordinate.
        /// </summary>
        public double MaxX { get; private set; }

        /// <summary>
        /// Gets the minimum x coordinate.
        /// </summary>
        public double MinX { get; private set; }
        #endregion
    }
}
