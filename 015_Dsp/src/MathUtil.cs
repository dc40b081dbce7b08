/*
 * Static numeric helpers behind a private constructor: angle-conversion constants, inverse sine
 * and cosine that clamp their input to the valid domain, periodic wrapping, range clamps and a
 * factorial computed in double.
 */
using System;

namespace s3
{
	public class MathUtil
	{
		/// <summary>
		/// Each factor is declared under two names, and the two names of a pair hold the same
		/// value.
		/// </summary>
		public const  double RadiansToDegrees = 180.0/System.Math.PI; 
		public const double DegreesPerRadian = 180.0/System.Math.PI;
		public const double RadiansPerDegree = System.Math.PI/180.0;
		public const double DegreeToRadianFactor = System.Math.PI/180.0;
		
		MathUtil()
		{
		}
		
		/// <summary>
		/// Inputs just past ±1 from rounding are pinned to the domain edge, so ArcSin(1.0000001)
		/// returns π/2 instead of NaN.
		/// </summary>
		public static double ArcSin(double value)
		{
			if (value < -1) 
				return System.Math.Asin(-1);
			if (value > 1) 
				return System.Math.Asin(1);
			return System.Math.Asin(value);
		}
		public static double ArcCos(double value)
		{
			if (value < -1) 
				return System.Math.Acos(-1);
			if (value > 1) 
				return System.Math.Acos(1);
			return System.Math.Acos(value);
		}

		/// <summary>
		/// Values strictly inside (-limit, limit) pass through unchanged; others shift by the
		/// nearest multiple of 2*limit. With limit 180, the value 190 gives ratio 0.528,
		/// floor(1.028) = 1 and a result of -170; exactly 180 maps to -180.
		/// </summary>
		public static double Wrap(double value,double limit)
		{
			if((value<limit)&&(value>-limit))
			{
				return value;
			}
			else
			{
				double ratio=value/(2*limit);
				return 2*limit*(ratio-System.Math.Floor(ratio+0.5));	
			}
		}

		/// <summary>
		/// Out-of-range values clamp to the float extremes instead of becoming infinity; NaN fails
		/// both tests and is cast unchanged.
		/// </summary>
		public static float ToSingleClamped(double value)
		{
			if (value < float.MinValue)
			{
				return float.MinValue;
			}
			else if ( value > float.MaxValue)
			{
				return float.MaxValue;
			}
			return (float)value;
		}

		public static void ExpandRange(double value, ref double min, ref double max)
		{
			if (value<min) 
				min = value;
			if (value>max) 
				max = value;
		}
		public static double ClampDouble(double value, double min, double max)
		{
			if (value<min)
				return min;
			if (value>max) 
				return max;
			return value;
		}
		public static int ClampInt(int value, int min, int max)
		{
			if (value<min)
				return min;
			if (value>max) 
				return max;
			return value;
		}

		/// <summary>
		/// An n of zero or below returns 1; an n of 171 or more overflows to positive infinity.
		/// </summary>
		public static double Factorial(int n)
		{
			double res = 1;
			for(int i=1; i<=n; i++) res *= i;
			return res;
		}
		

	}
}
