/*
 * Evaluates the zero-order Bessel function of the first kind. For |x| below 8 it uses a ratio of
 * two polynomials in x squared. Beyond that it uses a square-root amplitude times a phase-shifted
 * mix of cosine and sine, with both polynomials taken in (8/|x|) squared.
 */
using System;


namespace s3
{
	public class BesselFunctions
	{

		// Bessel function
		public static double BesselJ0(double x)
		{
			double result = 0.0;
			double p, q, y, tail;
			float ax;

			ax = (float)Math.Abs(x);
			// Both branches depend only on |x| or x squared, so the result is even in x.
			if (ax < 8.0)
			{
				y = x * x;
				tail = y * (-11214424.18 + y * (77392.33017 + y * (-184.9052456)));
				p = 57568490574.0 +
					y * (-13362590354.0 +
					y * (651619640.7 +
					tail));
				tail = y * (59272.64853 +
					y * (267.8532712 + y * 1));
				q = 57568490411.0 +
					y * (1029532985.0 +
					y * (9494680.718 +
					tail));
				result = p / q;
			}
			else
			{
				float z = 8f / ax;
				y = z * z;
				// Phase shift of PI/4; 0.636619772 further down is 2/PI.
				double angle = ax - 0.785398164;
				tail = y * (-2.073370639e-06 + y * 2.093887211e-07);
				p = 1.0 + y * (-0.001098628627 +
					y * (2.734510407e-05 +
					tail));
				tail = y * (-6.911147651e-06 +
					y * (7.621095161e-07 +
					y * (-9.34935152e-08)));
				q = -0.01562499995 +
					y * (0.0001430488765 +
					tail);

				result = Math.Sqrt(0.636619772 / ax) *
					(Math.Cos(angle) * p - z *
					 Math.Sin(angle) * q);
			}

			return result;
		}
	}

}
