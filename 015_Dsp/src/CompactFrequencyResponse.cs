using System;

namespace s3
{
	#region class: CompactFrequencyResponse
	/// <summary>
	/// A vector of SPL values having a logarithmic spacing
	/// </summary>
	public class CompactFrequencyResponse : IWritable, IReadable
	{
		#region member data
        private SampledScale freqAxis;
        private bool extremaDirty = true;
		/// <summary>
		/// Levels are plain floats in dB. Limits are ints in thousandths of a dB, so 1.234 dB is
		/// stored as 1234.
		/// </summary>
		private float[] levels;
		private int[] limits;
		private double delay;
		private float levelMin;
		private float levelMax;
		private int limitMin;
		private int limitMax;
		#endregion

		#region private constructor
		private CompactFrequencyResponse()
		{
            freqAxis = null;
		}
		#endregion 

		#region public constructor

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="bbaxis"></param>
		public CompactFrequencyResponse(SampledScale bbaxis)
		{
            Initialize(bbaxis);
		}
		#endregion

		#region public methods: read/write
        void Initialize(SampledScale bbaxis)
		{
			int nfi = bbaxis.BandCount;
			float[] mags = new float[nfi];
			int[] lims = new int[nfi];
			SetRaw(bbaxis, mags, lims);
		}
		#endregion

		#region public methods: get & set

		/// <summary>
		/// Get the frequency axis metadata
		/// </summary>
        public SampledScale Axis
		{get{return this.freqAxis;}}

		/// <summary>
		/// Get the frequency axis and response
		/// </summary>
		/// <param name="axis">Frequency axis</param>
		/// <param name="mag">Magnitudes in dB</param>
		/// <param name="lim">Limits at which the loudness computation was clipped, in decibels.</param>
		public void Get(out SampledScale axis, out double[] mag, out double[] lim, out double pt)
		{
			// Unlike FrequencyResponse.Get, the axis is returned without cloning.
			axis = this.freqAxis;
			mag = new double[this.levels.Length];
			for (int a=0; a<this.levels.Length; a++)
				mag[a] = this.levels[a];

			lim = new double[this.limits.Length];
			for (int a=0; a<this.limits.Length; a++)
				lim[a] = 0.001 * limits[a];

			// pt is always 0; the delay field is not returned here.
			pt = 0;
		}

		/// <summary>
		/// Set the frequency axis and response
		/// </summary>
		/// <param name="axis">New frequency axis</param>
		/// <param name="mag">Magnitudes in dB</param>
		/// <param name="lim">Limits at which the loudness computation was clipped, in decibels.</param>
		/// <param name="delay">Time at which to apply smoothing</param>
        public void Set(SampledScale axis, double[] mag, double[] lim, double delay)
		{
			this.freqAxis = axis;
			this.levels = new float[mag.Length];
			for (int a=0; a<this.levels.Length; a++)
				this.levels[a] = (float) MathUtil.ClampDouble(mag[a], float.MinValue, float.MaxValue);

			this.limits = new int[lim.Length];
			for (int a=0; a<this.limits.Length; a++)
				this.limits[a] = (int) MathUtil.ClampDouble(Math.Round(1000.0*lim[a]), int.MinValue, int.MaxValue);
			this.extremaDirty = true;
		}

        public void SetRaw(SampledScale axis, float[] mag, int[] lim)
		{
			this.freqAxis = axis;
			this.levels = mag;
			this.limits = lim;
			this.extremaDirty = true;
		}
		#endregion

		#region public methods: generic response operators

		/// <summary>
		/// Set this response from a spectrum, integrated over the bands of a 24 bands/oct scale.
		/// </summary>
		/// <param name="magnitudes">Signal magnitudes</param>
		/// <param name="phases">Signal phases</param>
		/// <param name="binWidth">Bin width, in hertz</param>
		public void FromTimeSeries(double[] magnitudes, double[] phases, double binWidth)
		{
            SampledScale axis = LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave);
            Initialize(axis);
			// Both input arrays are modified in place: magnitudes become powers and phases are
			// unwrapped.
			VectorMath.SquareVectorRange(magnitudes, 0, magnitudes.Length);
			VectorMath.UnwrapPhase(phases);

			double loF = 0, hiF = 0, sqSum = 0, phSum = 0;
			int i = 0;
			bool inRange = false;

			i = 0;
			for (; i < axis.BandCount; i++)
			{
				if (!inRange)
				{
					loF = axis.LowerEdgeFrequency(i);
					hiF = axis.UpperEdgeFrequency(i);
					sqSum = VectorMath.IntegrateSamples(magnitudes, binWidth, loF, hiF, VectorMath.IntegrationMode.Averaged, out inRange);
					phSum = VectorMath.IntegrateSamples(phases, binWidth, loF, hiF, VectorMath.IntegrationMode.Averaged, out inRange);
				}

				// Levels are the square root of the band's mean power, an RMS magnitude rather
				// than dB. The limits take the band-averaged phase times 1000, truncated toward
				// zero.
				levels[i] = MathUtil.ToSingleClamped(Math.Sqrt(sqSum));
				limits[i] = (int) (1000.0 * phSum);
			}

			extremaDirty = true;
		}
		#endregion

		#region public methods: attributes
		private void UpdateExtremes()
		{
			if (!extremaDirty)
				return;

			levelMax = levels[0];
			levelMin = levels[0];
			limitMax = limits[0];
			limitMin = limits[0];

			for (int i=1; i<levels.Length; i++)
			{
				if (levels[i] > levelMax)
					levelMax = levels[i];
				if (levels[i] < levelMin)
					levelMin = levels[i];
				if (limits[i] > limitMax)
					limitMax = limits[i];
				if (limits[i] < limitMin)
					limitMin = limits[i];
			}

			extremaDirty = false;
		}
		#endregion

		#region public methods: get & set
		/// <summary>
		/// Clone this loudness level
		/// </summary>
		/// <returns></returns>
        public CompactFrequencyResponse Clone()
		{
            CompactFrequencyResponse resp = new CompactFrequencyResponse();
            resp.SetRaw(freqAxis, (float[])levels.Clone(), (int[])limits.Clone());
			return resp;
		}

		/// <summary>
		/// Get this response's mag level at a certain frequency.
		/// </summary>
		/// <param name="Fhz"></param>
		/// <returns></returns>
		public double MagnitudeAt(double Fhz)
		{
			int nFrq = this.freqAxis.ClampedIndexOfFrequency(Fhz);
			return levels[nFrq];
		}

		/// <summary>
		/// Set the magnitude at a given frequency.
		/// </summary>
		/// <param name="frequencyHz"></param>
		/// <param name="value"></param>
		public void SetMagnitudeAt(double frequencyHz, double value)
		{
			int a = freqAxis.ClampedIndexOfFrequency(frequencyHz);
			// The value is stored without clamping or rounding.
			levels[a] = (float)value;
			extremaDirty = true;
		}

		/// <summary>
		/// Get the magnitude's maximum
		/// </summary>
		/// <returns></returns>
		public double MaxMagnitude()
		{
			UpdateExtremes();
			return levelMax;
		}

		/// <summary>
		/// Get the magnitude's minimum
		/// </summary>
		/// <returns></returns>
		public double MinMagnitude()
		{
			UpdateExtremes();
			return levelMin;
		}

		/// <summary>
		/// At a certain frequency, get the limit down to which the subjective level could be computed, in Decibels.
		/// A value of +infinity indicates that the limit was not applicable at that frequency.
		/// </summary>
		/// <param name="Fhz"></param>
		/// <returns></returns>
		public double PhaseAt(double Fhz)
		{
			int nFrq = freqAxis.ClampedIndexOfFrequency(Fhz);
			return 0.001 * limits[nFrq];
		}

		/// <summary>
		/// Set the noise limit at a given frequency.
		/// </summary>
		/// <param name="frequencyHz"></param>
		/// <param name="value"></param>
		public void SetPhaseAt(double frequencyHz, double value)
		{
			int a = freqAxis.ClampedIndexOfFrequency(frequencyHz);
			// Truncated toward zero. For example, 1.2345 is stored as 1234.
			limits[a] = (int)(1000.0 * value);
			extremaDirty = true;
		}
		/// <summary>
		/// Get the limits' maximum.
		/// </summary>
		/// <returns></returns>
		public double MaxPhase()
		{
			UpdateExtremes();
			return 0.001 * limitMax;
		}

		/// <summary>
		/// Get the limits' minimum.
		/// </summary>
		/// <returns></returns>
		public double MinPhase()
		{
			UpdateExtremes();
			return 0.001 * limitMin;
		}

		/// <summary>
		/// Get the subjective level averaged around central frequencies
		/// </summary>
		/// <param name="ifreq">Carrier frequency, in Hertz</param>
		/// <param name="bandwidththz">Bandwidth</param>
		/// <param name="level">Subjective level, result</param>
		/// <param name="limit">Limit, result</param>
		public void AverageOverBand(double ifreq, double bandwidththz, out double level, out double limit)
		{
            SampledScale axis = freqAxis.Duplicate();

			double flowHZ = axis.PositionOfOctave(ifreq - 0.5*bandwidththz);
			int ifirst = (int)Math.Round(flowHZ);

			double fhighHZ = axis.PositionOfOctave(ifreq + 0.5*bandwidththz);
			int ilast = (int)Math.Round(fhighHZ);

			double invBW = axis.FrequencyOfPosition(fhighHZ) - axis.FrequencyOfPosition(flowHZ);

			double sa = 0, val = 0, lim = 0;

            for (int i = ifirst; i <= ilast; i++)
			{
                if (i < 0  ||  i >= axis.BandCount)
                    continue;

                double prebin = axis.LowerEdgeFrequency(i);
                double curbin = axis.UpperEdgeFrequency(i);
                if (i == ifirst)
                    prebin = axis.FrequencyOfPosition(flowHZ);

                if (i == ilast)
                    curbin = axis.FrequencyOfPosition(fhighHZ);

                double binBandSpin = (curbin - prebin) / invBW;

				double binfreqHZ = axis.OctaveOfPosition((double)i);
				val = MagnitudeAt(binfreqHZ);
				// Weighted mean of squared levels; the square root below gives an RMS level. A
				// band with no bands in range gives 0.
				sa += binBandSpin * val * val;
            }

			level = Math.Sqrt(sa);

			lim = PhaseAt(ifreq);
			limit = lim;
		}

		/// <summary>
		/// Get a loudness level vector, by averaging the level at the supplied frequency scale, and using a conservative limit at each bin.
		/// </summary>
		/// <param name="bwFreqAxis"></param>
        /// <returns></returns>
        public CompactFrequencyResponse WithAxis(SampledScale bwFreqAxis)
		{
			double[] magBw = new double[bwFreqAxis.BandCount];
			double[] limBw = new double[bwFreqAxis.BandCount];
			for (int iBin=0; iBin < bwFreqAxis.BandCount; iBin++)
			{
                double Fhz = bwFreqAxis.OctaveOfPosition((double)iBin);
                this.AverageOverBand(Fhz, 1.0 / ((OctaveScale)bwFreqAxis).BandsPerOctave, out magBw[iBin], out limBw[iBin]);
			}
			CompactFrequencyResponse respBw = new CompactFrequencyResponse(bwFreqAxis);
            // The delay field is passed to Set as its delay argument.
            respBw.Set(bwFreqAxis, magBw, limBw, delay);
			return respBw;
		}
		#endregion

		#region interface functions: IWritable, IReadable
		/// <summary>
		/// Write data members
		/// </summary>
		/// <param name="fp"></param>
        public void Write(IBinaryWriter fp)
		{
            BlockLengthPatcher scope = new BlockLengthPatcher(fp);
			scope.BeginBlock();

			// write ordinary Int16
            short version = 0;
            fp.WriteInt16(version);

			// write reserved Int16
            short reserved = 1;
            // Reserved 1 tells Read that a full axis and a format word follow; reserved 0 marks
            // the layout that has only a bands-per-octave code.
            fp.WriteInt16(reserved);

			// write axis
            freqAxis.Write(fp);

			// write ordinary Int32
            int format = 0;
            fp.WriteInt32(format);

            fp.WriteInt32(levels.Length);
            for (int i = 0; i < levels.Length; ++i)
                fp.WriteSingle(levels[i]);

            fp.WriteInt32(limits.Length);
            for (int i = 0; i < limits.Length; ++i)
                fp.WriteInt32(limits[i]);

            scope.EndBlock();
		}

		/// <summary>
		/// Read data members
		/// </summary>
		/// <param name="fp"></param>
		/// <returns></returns>
        public int Read(IBinaryReader fp)
		{
            long startPos = fp.GetPosition();
            int boxLen = fp.ReadInt32();
            if (boxLen <= 0)
                return -1;

            short version = fp.ReadInt16();
            if (version < 0  ||  version > 0)
            {
                fp.SetPosition(startPos + boxLen);
                return -1;
            }

			// read reserved Int16
            short reserved = fp.ReadInt16();
			if (reserved >= 0)
			{
				// read data format
				int format = 0;
                if (reserved == 0)
                {
                    // axis parameter
                    switch (fp.ReadInt32())
                    {
                        case 1:
                            freqAxis = LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave);
                            break;
                        case 3:
                            freqAxis = LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric);
                            break;
                        case 24:
                            freqAxis = LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave);
                            break;
                    }
                }
                else
                {
                    // freqAxis must already exist, because it is filled in place.
                    if (freqAxis.Read(fp) != 0)
                    {
                        fp.SetPosition(startPos + boxLen);
                        return -1;
                    }
                    format = fp.ReadInt32();
                }

                // In the reserved-0 layout, format stays 0.
                if (format == 0)
                {
                    // read float array
                    int levelCount = fp.ReadInt32();
                    if (levelCount < 0 || levelCount > MaxElements(fp, startPos + boxLen, sizeof(float)))
                    {
                        fp.SetPosition(startPos + boxLen);
                        return -1;
                    }
                    levels = new float[levelCount];
                    for (int i = 0; i < levelCount; ++i)
                        levels[i] = fp.ReadSingle();

                    // read int array
                    int limitCount = fp.ReadInt32();
                    if (limitCount < 0 || limitCount > MaxElements(fp, startPos + boxLen, sizeof(int)))
                    {
                        fp.SetPosition(startPos + boxLen);
                        return -1;
                    }
                    limits = new int[limitCount];
                    for (int i = 0; i < limitCount; ++i)
                        limits[i] = fp.ReadInt32();
                }
                // A non-zero format leaves the arrays unchanged and still returns 0.
                extremaDirty = true;
			}
            fp.SetPosition(startPos + boxLen);
            return 0;
		}

        private static long MaxElements(IBinaryReader fp, long blockEnd, int elementSize)
        {
            long remaining = blockEnd - fp.GetPosition();
            return remaining > 0 ? remaining / elementSize : 0;
        }
		#endregion
	} // end-of-class CompactFrequencyResponse
	#endregion
}
