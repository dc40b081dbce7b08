using s3;
using System;

namespace s3
{
	//########################################
	//########################################

	internal class FourierFacade : ISpectrumAnalyzer
	{
		/// <summary>
		/// All instances and the static helpers share a single processor, so every call goes
		/// through it: the native one where its library loads, else the managed one.
		/// </summary>
		static readonly ISpectrumProcessor processor = CreateProcessor();

		static ISpectrumProcessor CreateProcessor()
		{
			try
			{
				new NativeTransform().Scale(1, new double[1]);
				return new NativeTransform();
			}
			catch (DllNotFoundException)
			{
				return new ManagedTransform();
			}
			catch (EntryPointNotFoundException)
			{
				return new ManagedTransform();
			}
		}



		// 1-d real-valued dft
		public void Decompose(double[] input,			// la fonction à transformer
						 out double[] real,		// sortie parties réelles
						 out double[] imaginary)		// sortie parties imaginaires
		{
			processor.Decompose(input, out real, out imaginary);
		}

		// inverse dft
		public void Apply(double[] real,	// parties réelles
			double[] imaginary,	// parties imaginaires
			bool evenLength,
			out double[] output)	// output
		{
			processor.Apply(real, imaginary, evenLength, out output);
		}





		public static void Transform(short[] samples, double[] output)
		{
			processor.ImportSamples(samples, output);
		}

		public static void Transform(double[] input, double[] output)
		{
			processor.Accumulate(input, output);
		}



		public static void Transform(double factor, double[] data)
		{
			processor.Scale(factor, data);
		}

		public static void Transform(double[] data)
		{
			processor.Clamp(data);
		}

		public static void InverseTransform(double[] data)
		{
			processor.Rectify(data);
		}

		public static void Normalize(double[] data)
		{
			processor.Smooth(data);
		}

		public static void Shift(double[] data)
		{
			processor.Differentiate(data);
		}



		public static void InverseTransform(double[] first, double[] second)
		{
			processor.Multiply(first, second);
		}

		public static void Normalize(double[] first, double[] second)
		{
			processor.Divide(first, second);
		}



		public static void Transform(double[] first, double[] second,
			double[] third, double[] fourth)
		{
			processor.Combine(first, second, third, fourth);
		}
		public static void Transform(double[] first, double[] second,
			out double[] third, out double[] fourth)
		{
			processor.Split(first, second, out third, out fourth);
		}

		public static void InverseTransform(double[] first, double[] second,
			double[] third, double[] fourth)
		{
			processor.Sum(first, second, third, fourth);
		}
	} // FourierFacade
}
