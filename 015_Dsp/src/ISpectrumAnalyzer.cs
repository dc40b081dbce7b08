/*
 * Splits samples into real and imaginary arrays and turns such a pair back into one array, forward
 * or inverse.
 */
using s3;

namespace s3
{
    public interface ISpectrumAnalyzer
    {

        void Decompose(double[] samples, out double[] real, out double[] imaginary);

        void Apply(double[] real, double[] imaginary, bool inverse, out double[] result);
    }
}
