using System;

namespace Geometry
{
	/// <summary>
	/// Contains operations for compare via double's base-10 exponents.
	/// </summary>
	public static class DoubleExtensions
	{
		/// <summary>
		/// Default precision for exponent-compare operation.
		/// </summary>
		private const int DefaultPrecision = 5;

		/// <summary>
		/// Compare doubles by base10-exponentiation arithmetic.
		/// </summary>
		/// <remarks>
		/// Default behavior is comparing the first 5 exponents for similarity.
		/// For most internal functionality, a high similarity
		/// threshold should be choosen (like default). For the end-user
		/// interface, a low similarity threshold should be adjusted.
		///
		/// For more information of relative comparison by base-10 exponents,
		/// see 'https://en.wikipedia.org/wiki/Relative_change_and_difference'
		/// </remarks>
		/// <param name="left">Some value.</param>
		/// <param name="right">Another value</param>
		/// <param name="precision">Base-10 exponent threshold.</param>
		public static bool AlmostEquals(this double left, double right, int precision = DefaultPrecision)
		{
			int leftExponent = GetExponent(left);
			int rightExponent = GetExponent(right);
			int maxExponent = Math.Max(leftExponent, rightExponent);
			// The tolerance scales with the larger value. 1234.5 has exponent 3, so the tolerance
			// is 10^(4-5) = 0.1, and 1234.5 equals 1234.56.
			double magnitude = maxExponent + 1;
			double tolerance = Math.Pow(10, magnitude - precision);
			return Math.Abs(left - right) <= tolerance;
		}

		private static int GetExponent(double value)
		{
			double absolute = Math.Abs(value);

			// Zero has no logarithm and counts as exponent 0. Near zero the tolerance is therefore
			// 10^(1-precision), which is 1e-4 by default.
			if (absolute < double.Epsilon)
			{
				return 0;
			}

			return (int) Math.Floor(Math.Log10(absolute));
		}
	}
}
