namespace LibTessDotNet.Double
{
    using System;

    /// <summary>
    /// Vertex for a contour, containing a position and some user data.
    /// </summary>
    public struct ContourVertex
    {
        /// <summary>
        /// 3D position for the vertex.
        /// </summary>
        public Vec3 Position;

        /// <summary>
        /// User data for the vertex. You may map this to some of your geometry, like vertex attributes.
        /// </summary>
        /// <remarks>
        /// Use `int` or `short` for indices into a mesh vertex list.
        /// It is strongly discouraged to use a reference to a class instance because of performance issues due to the large amount of vertices (~10k).
        /// </remarks>
        public object Data;

        /// <summary>
        /// Returns a string representation of this vertex.
        /// </summary>
        /// <returns>A string representation.</returns>
        public override string ToString()
        {
            // Position and Data are formatted through their own ToString, so a null Data prints as
            // an empty field after the comma; the result is for display only and is not meant to
            // be parsed back.
            return String.Format("{0}, {1}", Position, Data);
        }
    }
}
