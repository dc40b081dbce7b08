using System;

namespace LibTessDotNet.Double
{
    /// <summary>
    /// Callback for the combine stage of the polygon tesselation.
    /// You may create a new vertex which will be inserted into the output
    /// and return it. You may also return one of the vertices and
    /// <c>null</c> is a valid value which will insert a point with
    /// Data=<c>null</c>.
    /// </summary>
    /// <param name="position">The suggested position of the new vertex.</param>
    /// <param name="data">Interpolation data for debugging.</param>
    /// <param name="weights">Weights for interpolation between four data points.</param>
    /// <returns>The new user data for the vertex.</returns>
    public delegate object CombineCallback(Vec3 position, object[] data, double[] weights);
}
