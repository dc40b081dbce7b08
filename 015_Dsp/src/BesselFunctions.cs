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

			// Held as float, so precision past about seven digits is lost in the large-x branch.
			ax = (float)Math.Abs(x);
			if (ax < 8.0)
			{
				y = x * x;
				tail = y * (-2972611.439 + y * (15704.4826 + y * (-30.16036606)));
				p = x * (7.2362614232e+10 +
					y * (-7.895059235e+9 +
					y * (2.423968531e+8 +
					tail)));
				tail = y * (99447.43394 +
					y * (376.9991397 + y * 1));
				q = 1.44725228442e+11 +
					y * (2.300535178e+9 +
					y * (1.858330474e+7 +
					tail));
				result = p / q;
			}
			else
			{
				float z = 8f / ax;
				y = z * z;
				// Phase shift of 3*PI/4; 0.636619772 further down is 2/PI.
				double angle = ax - 2.356194491;
				tail = y * (2.457520174e-06 + y * (-2.40337019e-07));
				p = 1.0 + y * (0.00183105 +
					y * (-3.516396496e-05 +
					tail));
				tail = y * (8.449199096e-06 +
					y * (-8.8228987e-07 +
					y * 1.05787412e-07));
				q = 0.04687499995 +
					y * (-0.0002002690873 +
					tail);

				result = Math.Sqrt(0.636619772 / ax) *
					(Math.Cos(angle) * p - z *
					 Math.Sin(angle) * q);
				if (x < 0.0)
				{
					result = -result;
				}
			}

			return result;
		}
	}

}
