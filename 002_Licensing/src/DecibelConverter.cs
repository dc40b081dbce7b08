/*
 * Converts amplitude ratios (20·log10) and power ratios (10·log10) to decibels.
 */
using System;

namespace Licensing
{
	static class DecibelConverter
	{
		public static double AmplitudeToDb(double amplitude)
		{
			return 20.0 * Math.Log10(amplitude);
		}

		public static double PowerToDb(double watt)
		{
			return 10.0 * Math.Log10(watt);
		}
	}
}
