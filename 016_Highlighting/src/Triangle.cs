namespace Highlighting
{
    using System.Collections.Generic;
    using s4dgi;

    /// <summary>
    /// Class implementing a triangle given by its three corners.
    /// </summary>
    public class Triangle : ITriangle
    {
        private readonly IReadOnlyList<ICorner> corners;

        /// <summary>
        /// Initializes a new instance of the <see cref="Triangle"/> class.
        /// </summary>
        /// <param name="corners">The corners.</param>
        public Triangle(IReadOnlyList<ICorner> corners)
        {
            // Any corner count other than three is rejected; the list itself is kept by reference.
            if (corners.Count != 3)
            {
                throw new System.ArgumentException("The triangle needs three points.");
            }

            this.corners = corners;
        }

        public IReadOnlyList<ICorner> Corners { get { return this.corners; } }
    }
}
