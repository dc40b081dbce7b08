/*
 * Performs in-place radix-2 FFTs on real data of power-of-two length n, stored as n/2 interleaved
 * re/im pairs. RealTwiddle is the entry point. In the forward direction it runs ComplexTransform
 * on the packed pairs and then untangles them into the real spectrum. In the inverse direction it
 * untangles first and ends with ComplexTransform.
 */
using s3;
using System;

namespace s3
{
	//########################################
	//########################################

	internal static class FftCore	// utility fft routines
	{
		public static void RealTwiddle(double[] aa, int n, bool isgn)
		{
			int j;
			double wkr, xr, xi, yr, yi;
			double wdr, wdi, ndwr, ndwi, ndwk;
			double theta = 0.5;

			int nh = n >> 1;
			double dth = Math.PI / nh;

			if (!isgn)
			{
				wkr = -0.5;
				ComplexTransform(aa, nh, isgn);
			}
			else
			{
				wkr = 0.5;
				dth = -dth;
			}

			// The twiddle advances by multiplying with (1+ndwr)+i·ndwi, where ndwr = -2sin²(dth/2)
			// = cos(dth)-1. This lets the loop avoid calling sin or cos on every step.
			wdi = Math.Sin(0.5 * dth);
			ndwr = -2.0 * wdi * wdi;
			ndwi = Math.Sin(dth);
			wdr = 1.0 + ndwr;
			wdi = ndwi;

			// Each pass pairs bin j with bin nh-j. For n=8 only j=1 runs, combining slots 2,3 with
			// slots 6,7.
			for (j = 1; j < nh >> 1; j++)
			{
				int nh1 = 1 + (int)(2 * j);
				int nh6 = 1 + (int)(n - 2 * j);
				int nh3 = (int)(n - 2 * j);
				int nh2 = (int)(2 * j);

				xr = theta * (aa[nh2] + aa[nh3]);
				xi = theta * (aa[nh1] - aa[nh6]);
				yr = -wkr * (aa[nh1] + aa[nh6]);
				yi = wkr * (aa[nh2] - aa[nh3]);

				aa[nh2] = xr + wdr * yr - wdi * yi;
				aa[nh1] = xi + wdr * yi + wdi * yr;
				aa[nh3] = xr - wdr * yr + wdi * yi;
				aa[nh6] = -xi + wdr * yi + wdi * yr;
				ndwk = wdr;
				wdr = (wdr * ndwr - wdi * ndwi) + wdr;
				wdi = (wdi * ndwr + ndwk * ndwi) + wdi;
			}

			if (!isgn)
			{
				// Slots 0 and 1 carry the two purely real bins, combined as a sum and a
				// difference.
				aa[0] = (xr = aa[0]) + aa[1];
				aa[1] = xr - aa[1];
			}
			else
			{
				aa[0] = theta * ((xr = aa[0]) + aa[1]);
				aa[1] = theta * (xr - aa[1]);
				ComplexTransform(aa, nh, isgn);
			}
		}
		static void ComplexTransform(double[] aa, int nh, bool isgn)
		{
			int j, sh;

			if (isgn)
				sh = -1;
			else
				sh = 1;

			int n = nh << 1;
			int m;
			int k1 = 1;

			int j2;
			double xr, xi;
			double theta, wr, wi, wdr, wdi, wkr;

			// bit-reverse
			for (j = 1; j < n; j += 2)
			{
				if (k1 > j)
				{
					wkr = aa[k1 - 1];
					aa[k1 - 1] = aa[j - 1];
					aa[j - 1] = wkr;
					wkr = aa[k1];
					aa[k1] = aa[j];
					aa[j] = wkr;
				}

				int k2;

				// Advances k1 in bit-reversed order over the pair indices. For nh=4, k1 visits 1,
				// 5, 3, 7, so pairs 1 and 2 are swapped.
				for (k2 = nh; k2 >= 2 && k1 > k2; k1 -= k2, k2 >>= 1) ;
				k1 += k2;
			}
			for (m = 2; n > m; m = j2)
			{
				j2 = m << 1;
				theta = sh * 2.0 * Math.PI / m;
				wkr = Math.Sin(0.5 * theta);
				wdr = -2.0 * wkr * wkr;
				wdi = Math.Sin(theta);
				wr = 1.0;
				wi = 0.0;

				for (k1 = 1; k1 < m; k1 += 2)
				{
					for (j = k1; j <= n; j += j2)
					{
						int k2 = j + m;

						xr = wr * aa[k2 - 1] - wi * aa[k2];
						xi = wr * aa[k2] + wi * aa[k2 - 1];
						aa[k2 - 1] = aa[j - 1] - xr;
						aa[k2] = aa[j] - xi;
						aa[j - 1] += xr;
						aa[j] += xi;
					}

					wr = (wkr = wr) * wdr - wi * wdi + wr;
					wi = wi * wdr + wkr * wdi + wi;
				}
			}
		}
	}
}
