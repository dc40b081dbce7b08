namespace Numerics.Calculus
{
    /// <summary>
    /// Extends IFunction with a gradient. The gradient is expected to have one entry per dimension.
    /// </summary>
    public interface IDifferentiableFunction : IFunction
    {
        /// <summary>
        /// Evaluates the gradient of the function at the specified point.
        /// </summary>
        /// <param name="point">The evaluation point.</param>
        double[] Gradient(double[] point);
    }
}
