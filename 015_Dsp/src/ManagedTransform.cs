/*
 * Runs the spectrum interfaces in plain managed C#. Decompose and Apply hand off to RealFft for
 * the forward and inverse real transforms, and the other methods are element-wise loops that
 * change their arrays in place. Split and Sum convert between magnitude/phase arrays and
 * real/imaginary arrays, and Combine chains them to add two polar spectra. The class has no
 * fields, so calls share no state.
 */
using System;
namespace s3
{
public class ManagedTransform : ISpectrumProcessor, ISpectrumAnalyzer
{
    public void Decompose(double[] samples, out double[] real, out double[] imaginary)
    {
        RealFft.RealForward(samples, out real, out imaginary);
    }
    public void Apply(double[] real, double[] imaginary, bool isEven, out double[] samples)
    {
        RealFft.RealInverse(real, imaginary, isEven, out samples);
    }
    public void ImportSamples(Int16[] source, double[] target)
    {
        // Copies target.Length values and widens each Int16 to double without scaling. If source
        // is shorter than target, Array.Copy throws.
        Array.Copy(source, target, target.Length);
    }
    public void Accumulate(double[] source, double[] target)
    {
        // Overwrites target with the first target.Length values of source; it does not add them.
        Array.Copy(source, target, target.Length);
    }
    public void Scale(double factor, double[] values)
    {
        for (int i = 0; i < values.Length; ++i)
        {
            values[i] *= factor;
        }
    }
    public void Clamp(double[] values)
    {
        for (int i = 0; i < values.Length; ++i)
        {
            values[i] = Math.Exp(values[i]);
        }
    }
    public void Rectify(double[] values)
    {
        for (int i = 0; i < values.Length; ++i)
        {
            values[i] = Math.Log(values[i]);
        }
    }
    public void Smooth(double[] values)
    {
        for (int i = 0; i < values.Length; ++i)
        {
            values[i] = values[i] * values[i];
        }
    }
    public void Differentiate(double[] values)
    {
        for (int i = 0; i < values.Length; ++i)
        {
            values[i] = Math.Sqrt(values[i]);
        }
    }
    public void Multiply(double[] source, double[] target)
    {
        // The loop runs to target.Length, so source must be at least that long. Each target
        // element has the matching source element subtracted.
        for (int i = 0; i < target.Length; ++i)
        {
            target[i] -= source[i];
        }
    }
    public void Divide(double[] source, double[] target)
    {
        for (int i = 0; i < target.Length; ++i)
        {
            target[i] += source[i];
        }
    }
    public void Combine(double[] magnitudes1, double[] phases1, double[] magnitudes2, double[] phases2)
    {
        // Both polar pairs become Cartesian, the first is added into the second, and the sum is
        // written back as polar into magnitudes2 and phases2; magnitudes1 and phases1 stay
        // untouched. Example: magnitude 1 at phase 0 plus magnitude 1 at phase π/2 gives real 1
        // and imaginary 1, so magnitude √2 at phase π/4.
        double[] tmp1, tmp2;
        Split(magnitudes1, phases1, out tmp1, out tmp2);
        double[] t1, t2;
        Split(magnitudes2, phases2, out t1, out t2);
        for (int i = 0; i < t1.Length; ++i)
        {
            t1[i] += tmp1[i];
            t2[i] += tmp2[i];
        }
        Sum(t1, t2, magnitudes2, phases2);
    }
    public void Split(
        double[] magnitudes, double[] phases, out double[] real, out double[] imaginary)
    {
        real = new double[magnitudes.Length];
        imaginary = new double[magnitudes.Length];
        for (int i = 0; i < magnitudes.Length; ++i)
        {
            real[i] = magnitudes[i] * Math.Cos(phases[i]);
            imaginary[i] = magnitudes[i] * Math.Sin(phases[i]);
        }
    }
    public void Sum(double[] real, double[] imaginary, double[] magnitudes, double[] phases)
    {
        for (int i = 0; i < real.Length; ++i)
        {
            // Atan2 keeps the quadrant, so phases fall in -π..π. Sum writes into arrays the caller
            // supplies instead of allocating, so they must hold real.Length elements.
            magnitudes[i] = Math.Sqrt(
                Math.Pow(real[i], 2) + Math.Pow(imaginary[i], 2));
            phases[i] = Math.Atan2(imaginary[i], real[i]);
        }
    }
}
}
