namespace Numerics.Calculus
{
    /// <summary>
    /// The function interface.
    /// </summary>
    public interface IFunction
    {
        /// <summary>
        /// Evaluates the function value at the specified point.
        /// </summary>
        /// <param name="point">The evaluation point.</param>
        double Evaluate(double[] point);

        /// <summary>
        /// The number of coordinates the function takes. Combined functions require all their parts
        /// to report the same value.
        /// </summary>
        int Dimension
        {
            get;
        }
    }
}
