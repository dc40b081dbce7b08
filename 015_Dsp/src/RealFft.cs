/*
 * Computes a real-input DFT and its inverse over spectra of n/2 + 1 bins. Power-of-two lengths
 * above 1 go through FftCore.RealTwiddle, and all other lengths go through direct O(n²) sums. Both
 * paths share one layout, in which bin 0 and, for even n, the last bin are purely real.
 */
using System;

namespace s3
{
	//########################################
	//########################################

	internal static class RealFft
	{
		//########################################
		//########################################
		#region code


		// real -> complex dft

		public static void RealForward(double[] input,		// input data
			out double[] real,		// 1-d output
			out double[] imaginary)		// 1-d output
		{
			int n = input.Length;
			int n1h = n / 2 + 1;

			real = new double[n1h];
			imaginary = new double[n1h];

			// n = 1 passes the power-of-two test but takes the direct sum. Empty input gives a
			// single zero bin.
			if (n > 1 && IsPowerOfTwo(n))
				ForwardFast(input, real, imaginary);
			else
				ForwardSlow(input, real, imaginary);
		}



		// complex -> real inverse dft

		public static void RealInverse(
			double[] real,
			double[] imaginary,
			bool evenLength,
			out double[] output) // output
		{
			int N2 = real.Length;
			int N; // output size

			// The bin count alone does not determine the output length: 5 bins give 8 samples when
			// evenLength is set, and 9 otherwise.
			if (evenLength)
				N = 2 * (N2 - 1);
			else
				N = 2 * N2 - 1;

			output = new double[N];

			if (N > 1 && IsPowerOfTwo(N))
				InverseFast(real, imaginary, output);
			else
				InverseSlow(real, imaginary, output);
		}





		// true if n is a power of 2

		private static bool IsPowerOfTwo(int n)
		{
			// This is also true for 0, which the callers exclude with their n > 1 checks.
			if ((n & (n - 1)) == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}





		private static void ForwardFast(double[] input,
						   double[] real,
						   double[] imaginary)
		{
			int i;
			int n, nh;

			n = input.Length;
			nh = n >> 1;

			double[] haw = new double[n];



			FourierFacade.Transform(input, haw);
			FftCore.RealTwiddle(haw, n, false);



			// RealTwiddle leaves the DC bin in slot 0 and the last bin in slot 1. The imaginary
			// parts are negated to give the e^(-i) sign that ForwardSlow uses. For n = 8, bins 1
			// to 3 come from slots 2 to 7 and bin 4 comes from slot 1.
			real[0] = haw[0];
			imaginary[0] = 0;

			real[real.Length - 1] = haw[1];
			imaginary[real.Length - 1] = 0;

			for (i = 1; i < nh; i++)
			{
				real[i] = haw[2 * i];
				imaginary[i] = -haw[2 * i + 1];
			}
		}





		private static void ForwardSlow(double[] input, double[] real,
			double[] imaginary)
		{
			int i, j;
			int n;

			n = input.Length;



			for (j = 0; j < real.Length; j++)
			{
				real[j] = 0;
				imaginary[j] = 0;

				for (i = 0; i < n; i++)
				{
					real[j] += input[i] *
						Math.Cos(2.0 * Math.PI * i * j / n);

					imaginary[j] -= input[i] *
						Math.Sin(2.0 * Math.PI * i * j / n);
				}
			}
		}





		private static void InverseFast(
			double[] real,
			double[] imaginary,
			double[] output)
		{
			int i;
			int n = real.Length;
			int np = output.Length;
			double[] hah = new double[np];
			double xr;

			// Repacks the spectrum into the slot layout that ForwardFast reads out, with the
			// imaginary sign reversed, for RealTwiddle's inverse direction.
			hah[0] = real[0];
			hah[1] = real[n - 1];

			for (i = 1; i < n - 1; i++)
			{
				hah[2 * i] = real[i];
				hah[2 * i + 1] = -imaginary[i];
			}

			FftCore.RealTwiddle(hah, np, true);

			xr = np >> 1;
			for (i = 0; i < hah.Length; i++)
				output[i] = hah[i] / xr;
		}





		private static void InverseSlow(
			double[] real,
			double[] imaginary,
			double[] output)
		{
			int i, j;
			int n = real.Length;
			int np = output.Length;



			for (i = 0; i < np; i++)
			{
				output[i] = 0;

				for (j = 0; j < n; j++)
				{
					output[i] += real[j] * Math.Cos(2.0 * Math.PI *
						i * j / np) / np;

					output[i] -= imaginary[j] * Math.Sin(2.0 * Math.PI *
						i * j / np) / np;

					// Bins other than DC and, for even np, the last bin stand for a conjugate
					// pair. In C#, (-j) % n is -j here, so the extra terms equal the first ones
					// and double that bin. For np = 8 and n = 5, bins 1 to 3 are doubled; for np =
					// 9, bins 1 to 4 are doubled.
					if ((j > 0) && ((j < n - 1) || (np % 2 != 0)))
					{
						int k = (-j) % n;

						output[i] += real[j] * Math.Cos(2.0 * Math.PI *
							i * k / np) / np;

						output[i] += imaginary[j] * Math.Sin(2.0 * Math.PI *
							i * k / np) / np;
					}
				}
			}
		}
		#endregion
	} // RealFft
}
