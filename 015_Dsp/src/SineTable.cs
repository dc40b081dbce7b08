/*
 * Precomputes sine samples spaced 1/scale radians apart and returns the nearest one for an angle,
 * first wrapping angles beyond [-pi, pi] by the nearest multiple of 2*pi.
 */
using System;
using System.Linq;

namespace s3
{
	public class SineTable
	{
		private const double TwoPi = 6.283185307179586;
		private const double InvTwoPi = 0.15915494309189535;
		private int offset;
		private int scale;
		private double range;
		private float[] table;



		public static void BuildSineTable(double step, out float[] table, out int offset, out int scale, out double range)
		{
			range = System.Math.PI;
			// Scale is rounded to an integer; the table is built with spacing 1/scale to match.
			scale = (int)System.Math.Round(1 / step);
			// Example: step 0.001 gives scale 1000, offset ceil(3141.59) + 1 = 3143 and 6286
			// entries, with index 0 standing for -3.143.
			offset = (int)System.Math.Ceiling(System.Math.PI * scale) + 1;
			int size = 2 * offset;
			table = new float[size];
			for (int i = 0; i < size; i++)
			{
				table[i] = (float)System.Math.Sin((i - offset) / (double)scale);
			}
		}


		private SineTable() { }
		public SineTable(double step)
		{
			SineTable.BuildSineTable(step, out this.table, out this.offset, out this.scale, out this.range);
		}

		public float Lookup(double angle)
		{
			int index = 0;
			if (angle < -this.range || angle > this.range)
			{
				index = this.offset + (int)System.Math.Round((this.scale) * (angle - TwoPi * System.Math.Round(angle * InvTwoPi)));
			}
			else
			{
				// An angle of -pi gives 3143 + round(-3141.59) = 1, the lowest index used.
				index = this.offset + (int)System.Math.Round(angle * this.scale);
			}
			return this.table[index];
		}

	}
}
