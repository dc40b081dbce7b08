using System;

namespace s3
{
	/// <summary>
	/// SPLCalc
	/// </summary>
	public class LogScaleFactory
	{
		#region private constructor
		/// <summary>
		/// The class has only static members and is never instantiated.
		/// </summary>
		private LogScaleFactory()
		{
		}
		#endregion

		#region static members
		/// <summary>
		/// Find a suitable frequency band setup within the audible range.
		/// </summary>
		/// <param name="eQuantize"></param>
		/// <returns></returns>
		public static SampledScale Create(LogScaleFactory.LogResolution eQuantize)
		{
			int nFirst=0;
			int bpo=0;
			int nLast=0;

			switch (eQuantize)
			{
                case LogScaleFactory.LogResolution.Octave:
					nFirst=10;
					bpo=1;
					nLast=5;
					break;
                case LogScaleFactory.LogResolution.Metric:
					nFirst=30;
					bpo=3;
					nLast=16;
					break;
                case LogScaleFactory.LogResolution.TwentyFourthOctave:
					nFirst=241;
					bpo=24;
					nLast=132;
					break;
				default:
					// Enum values outside the three cases are rejected.
					throw new Exception("Not a valid value for ELogResolution!");
			}

			// locate f_min
			double fmin = 1000.0 * Math.Pow(2.0, -(double)nLast/bpo);

			// fmin = 1000 * 2^(-nLast/bpo). Octave: 31.25 Hz with 10 bands. Metric: about 24.8 Hz
			// with 30 bands. TwentyFourthOctave: 1000 * 2^-5.5 ≈ 22.1 Hz; its 241 bands span
			// 240/24 = 10 octaves, up to about 22.6 kHz.
			return new SampledScale(fmin, bpo, nFirst);
		}

        public static SampledScale CreateDefault()
		{
			// Third-octave scale from 1000 * 2^(-10/3) ≈ 99.2 Hz. Its 21 bands span 20/3 octaves,
			// up to about 10.08 kHz.
			double fmin = 1000.0 * Math.Pow(2.0, -10.0/3);
			return new SampledScale(fmin, 3, 21);
		}

		#endregion

		/// <summary>
		/// Bands per octave of the scale
		/// </summary>
		public enum LogResolution
		{
			/// <summary>
			/// 24 bands/oct.
			/// </summary>
			TwentyFourthOctave=0,

			/// <summary>
			/// 3 bands/oct.
			/// </summary>
			Metric=1,

			/// <summary>
			/// 1 band/oct
			/// </summary>
			Octave=2,
		};
	}
}
