namespace LibTessDotNet.Double
{
    /// <summary>Specifies what kind of element is emitted by the tesselator.</summary>
    public enum ElementType
    {
        /// <summary>The tesselator generates a list of triangles. 3 indices each.</summary>
        /// <remarks>This is often the prefered output type.</remarks>
        Polygons = 0,
        
        /// <summary>The tesselator generates a list of triangle fans. Each triangle fans uses up to <c>polySize</c> indices.</summary>
        ConnectedPolygons = 1,
        
        /// <summary>The tesselator generates a list of lines, each with 2 indices.</summary>
        BoundaryContours = 2,
    }
}
