/*
 * Runs the same spectrum interfaces as a thin wrapper over nsp.dll entry points. Each array goes
 * to native code as a ref to its first element, with the element count passed separately. An empty
 * array therefore throws IndexOutOfRangeException before any call. Decompose and Apply pick an FFT
 * entry that takes the length's base-2 exponent when the length is a power of two, and a general
 * complex DFT otherwise. Both keep only the non-redundant half of a real signal's spectrum. The
 * element-wise methods change the arrays they are given in place.
 */
using System;
using System.Runtime.InteropServices;
namespace s3
{
public class NativeTransform : ISpectrumProcessor, ISpectrumAnalyzer
{
    [DllImport("nsp.dll", EntryPoint = "nspzrFftNip")]
    private static extern void NspFftNip(ref double realIn, ref double imaginaryIn,
        ref double realOut, ref double imaginaryOut, int order, int flags);
    /// <summary>
    /// The DFT entry works on arrays of ComplexValue pairs and takes the plain length, so it
    /// accepts any size.
    /// </summary>
    [DllImport("nsp.dll", EntryPoint = "nspzDft")]
    private static extern void NspDft(ref ComplexValue source, ref ComplexValue target,
        int length, int flags);
    [DllImport("nsp.dll", EntryPoint = "nspdbIntToFloat")]
    private static extern void NspIntToFloat(ref Int16 source, ref double target,
        int length, int wordSize, int scaleFactor);
    [DllImport("nsp.dll", EntryPoint = "nspdbCopy")]
    private static extern void NspCopy(ref double source, ref double target,
        int length);
    [DllImport("nsp.dll", EntryPoint = "nspdbMpy1")]
    private static extern void NspMultiply(double factor, ref double values, int length);
    [DllImport("nsp.dll", EntryPoint = "nspdbExp1")]
    private static extern void NspExp(ref double values, int length);

    [DllImport("nsp.dll", EntryPoint = "nspdbLn1")]
    private static extern void NspLn(ref double values, int length);

    [DllImport("nsp.dll", EntryPoint = "nspdbSqr1")]
    private static extern void NspSqr(ref double values, int length);

    [DllImport("nsp.dll", EntryPoint = "nspdbSqrt1")]
    private static extern void NspSqrt(ref double values, int length);

    [DllImport("nsp.dll", EntryPoint = "nspdbSub2")]
    private static extern void NspSubtract(ref double source, ref double target,
        int length);
    [DllImport("nsp.dll", EntryPoint = "nspdbAdd2")]
    private static extern void NspAdd(ref double source, ref double target,
        int length);
    [DllImport("nsp.dll", EntryPoint = "nspzbPolarToCart")]
    private static extern void NspPolarToComplex(ref double magnitudes, ref double phases,
        ref ComplexValue target, int length);
    [DllImport("nsp.dll", EntryPoint = "nspzbAdd2")]
    private static extern void NspComplexAdd(ref ComplexValue source, ref ComplexValue target, int length);
    [DllImport("nsp.dll", EntryPoint = "nspzbCartToPolar")]
    private static extern void NspComplexToPolar(ref ComplexValue source, ref double magnitudes,
        ref double phases, int length);
    [DllImport("nsp.dll", EntryPoint = "nspdbrPolarToCart")]
    private static extern void NspPolarToCart(ref double magnitudes, ref double phases,
        ref double real, ref double imaginary, int length);
    [DllImport("nsp.dll", EntryPoint = "nspdbrCartToPolar")]
    private static extern void NspCartToPolar(ref double real, ref double imaginary,
        ref double magnitudes, ref double phases, int length);

    public void Decompose(double[] samples, out double[] real, out double[] imaginary)
    {
        // halfLength is the number of bins kept for a real input. Length 8 gives 8/2+1 = 5, and
        // length 7 gives (7+1)/2 = 4.
        int halfLength = 0;
        int len = samples.Length;
        // mag is the floor of log2(len). When 2 to that power equals len the FFT branch runs;
        // otherwise the DFT branch runs.
        int mag = (int)(Math.Floor(
            Math.Log10((double)len) / Math.Log10((double)2)));
        int flg = 1;
        if (len % 2 == 0)
        {
            halfLength = len / 2 + 1;
        }
        else
        {
            halfLength = (len + 1) / 2;
        }
        if (len == (int)Math.Pow((double)2, mag))
        {
            double[] yRe = new double[len];
            double[] yIm = new double[len];
            // x is an all-zero imaginary input because the samples are real. The full-length
            // outputs are then cut to halfLength.
            double[] x = new double[len];
            NspFftNip(ref samples[0], ref x[0], ref yRe[0], ref yIm[0], mag, flg);
            real = new double[halfLength];
            imaginary = new double[halfLength];
            for (int i = 0; i < halfLength; ++i)
            {
                real[i] = yRe[i];
                imaginary[i] = yIm[i];
            }
        }
        else
        {
            // The samples are packed as complex values with zero imaginary parts. flg is 1 in both
            // forward branches and 2 in both branches of Apply.
            ComplexValue[] x = new ComplexValue[len];
            ComplexValue[] y = new ComplexValue[len];
            for (int i = 0; i < len; ++i)
            {
                x[i].Real = samples[i];
                x[i].Imaginary = 0;
            }
            NspDft(ref x[0], ref y[0], len, flg);
            real = new double[halfLength];
            imaginary = new double[halfLength];
            for (int i = 0; i < halfLength; ++i)
            {
                real[i] = y[i].Real;
                imaginary[i] = y[i].Imaginary;
            }
        }
    }
    public void Apply(double[] real, double[] imaginary, bool isEven, out double[] samples)
    {
        // Recovers the full length from halfLength and isEven, reversing Decompose: halfLength 5
        // gives 8 when even and 9 when odd. The caller must pass the same parity that produced the
        // bins.
        int halfLength = real.Length;
        int len = 0;
        if (isEven)
        {
            len = 2 * (halfLength - 1);
        }
        else
        {
            len = 2 * halfLength - 1;
        }
        int mag = (int)(Math.Floor(
            Math.Log10((double)len) / Math.Log10((double)2)));
        int flg = 2;

        if (len == (int)Math.Pow((double)2, mag))
        {
            double[] yRe = new double[len];
            double[] yIm = new double[len];
            // Rebuilds the full spectrum by conjugate symmetry. Bin i is copied as it is, and for
            // i above 0 its mirror at len-i gets the same real part and the negated imaginary
            // part. With len 8, bin 3 also fills index 5, and bin 0 has no mirror.
            for (int i = 0; i < halfLength; ++i)
            {
                yRe[i] = real[i];
                yIm[i] = imaginary[i];

                if (i > 0)
                {
                    yRe[len - i] = real[i];
                    yIm[len - i] = -imaginary[i];
                }
            }
            samples = new double[len];
            double[] x = new double[len];
            // Only the real output is kept in samples. The imaginary output goes to the scratch
            // array x and is dropped, and the DFT branch below likewise keeps only real parts.
            NspFftNip(ref yRe[0], ref yIm[0], ref samples[0], ref x[0], mag, flg);
        }
        else
        {
            ComplexValue[] x = new ComplexValue[len];
            ComplexValue[] y = new ComplexValue[len];

            for (int i = 0; i < halfLength; ++i)
            {
                y[i].Real = real[i];
                y[i].Imaginary = imaginary[i];

                if (i > 0)
                {
                    y[len - i].Real = real[i];
                    y[len - i].Imaginary = -imaginary[i];
                }
            }
            NspDft(ref y[0], ref x[0], len, flg);

            samples = new double[len];
            for (int i = 0; i < len; ++i)
            {
                samples[i] = x[i].Real;
            }
        }
    }
    public void ImportSamples(Int16[] source, double[] target)
    {
        // Passes 16 (1 << 4) as the word size and 0 as the scale factor, converting target.Length
        // values.
        NspIntToFloat(ref source[0], ref target[0], target.Length, 1 << 4, 0);
    }
    public void Accumulate(double[] source, double[] target)
    {
        NspCopy(ref source[0], ref target[0], target.Length);
    }
    public void Scale(double factor, double[] values)
    {
        NspMultiply(factor, ref values[0], values.Length);
    }
    public void Clamp(double[] values)
    {
        NspExp(ref values[0], values.Length);
    }
    public void Rectify(double[] values)
    {
        NspLn(ref values[0], values.Length);
    }
    public void Smooth(double[] values)
    {
        NspSqr(ref values[0], values.Length);
    }
    public void Differentiate(double[] values)
    {
        NspSqrt(ref values[0], values.Length);
    }
    public void Multiply(double[] source, double[] target)
    {
        // Native code reads target.Length elements from both arrays, so source must be at least
        // that long.
        NspSubtract(ref source[0], ref target[0], target.Length);
    }
    public void Divide(double[] source, double[] target)
    {
        NspAdd(ref source[0], ref target[0], target.Length);
    }
    public void Combine(double[] magnitudes1, double[] phases1, double[] magnitudes2, double[] phases2)
    {
        // Each polar pair becomes a ComplexValue array. Only t2 is converted back, so the sum is
        // expected in t2 after the add, and it overwrites magnitudes2 and phases2. The add uses
        // t2.Length, so the first spectrum needs at least as many bins.
        ComplexValue[] t1 = new ComplexValue[magnitudes1.Length];
        NspPolarToComplex(ref magnitudes1[0], ref phases1[0], ref t1[0], magnitudes1.Length);

        ComplexValue[] t2 = new ComplexValue[magnitudes2.Length];
        NspPolarToComplex(ref magnitudes2[0], ref phases2[0], ref t2[0], magnitudes2.Length);

        NspComplexAdd(ref t1[0], ref t2[0], t2.Length);

        NspComplexToPolar(ref t2[0], ref magnitudes2[0], ref phases2[0], magnitudes2.Length);
    }
    public void Split(
        double[] magnitudes, double[] phases, out double[] real, out double[] imaginary)
    {
        // The output arrays are allocated here with the input length, so magnitudes and phases
        // must be the same length.
        real = new double[magnitudes.Length];
        imaginary = new double[magnitudes.Length];
        NspPolarToCart(ref magnitudes[0], ref phases[0], ref real[0], ref imaginary[0], magnitudes.Length);
    }
    public void Sum(double[] real, double[] imaginary, double[] magnitudes, double[] phases)
    {
        NspCartToPolar(ref real[0], ref imaginary[0], ref magnitudes[0], ref phases[0], real.Length);
    }

    /// <summary>
    /// Holds two doubles in declaration order. C# structs default to sequential layout, which lets
    /// an array of them be passed to the complex entries as real/imaginary pairs.
    /// </summary>
    private struct ComplexValue
    {
        public double Real;     // Real部
        public double Imaginary;
    }
}
}
