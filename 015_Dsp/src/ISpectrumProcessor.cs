/*
 * Extends ISpectrumAnalyzer with array operations. These cover importing 16-bit samples into
 * doubles, accumulation, scaling, clamping, rectifying, smoothing, differentiation, element-wise
 * multiply and divide, and four-array combine, split and sum steps. Every method returns void, so
 * apart from Split's two out arrays, results come back through the arrays passed in.
 */
using s3;

namespace s3
{
    public interface ISpectrumProcessor : ISpectrumAnalyzer
    {

        void ImportSamples(short[] source, double[] target);

        void Accumulate(double[] source, double[] target);

        void Scale(double factor, double[] values);

        void Clamp(double[] values);

        void Rectify(double[] values);

        void Smooth(double[] values);

        void Differentiate(double[] values);

        void Multiply(double[] values, double[] factors);

        void Divide(double[] values, double[] divisors);

        void Combine(double[] first, double[] second, double[] third, double[] fourth);

        void Split(double[] first, double[] second, out double[] third, out double[] fourth);

        void Sum(double[] first, double[] second, double[] third, double[] fourth);
    }
}
