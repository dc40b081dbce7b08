using System;

namespace s3
{
	#region class: FrequencyResponse
	/// <summary>
	/// Frequency response vector having a logarithmic spacing. 
	/// The magnitude is stored in decibels (relative an arbitrary offset); the phase is stored in radians.
	/// </summary>
	public class FrequencyResponse : IChannelSource, IWritable, IReadable
	{
		#region member data
        private SampledScale freqAxis;
		/// <summary>
		/// Magnitudes are stored as hundredths of a dB. Set clamps to ±200 dB, that is ±20000,
		/// which fits a short. Phases are thousandths of a radian, so ±π is about ±3142.
		/// </summary>
		private short[] magnitudes;
		private short[] phases;
		private double groupDelay;
		/// <summary>
		/// Every change to magnitudes or phases must set this flag, because UpdateExtremes returns
		/// cached values while it is false.
		/// </summary>
		private bool extremaDirty = true;
		private short magMin;
		private short magMax;
		private short phaseMin;
		private short phaseMax;
		#endregion

		#region private constructor
		private FrequencyResponse()
		{
            // This constructor leaves the arrays null; it is used only by Clone, which fills them
            // through SetRaw.
            freqAxis = null;
		}
		#endregion 

		#region public constructor

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="bbaxis"></param>
		public FrequencyResponse(SampledScale bbaxis)
		{
            Initialize(bbaxis);
		}
		#endregion

		#region public methods: read/write
		void Initialize(SampledScale bbaxis)
		{
			int nfi = bbaxis.BandCount;
			short[] mags = new short[nfi];
			short[] phss = new short[nfi];
			// A new response is 0 dB and 0 rad in every band, with zero delay.
			SetRaw(bbaxis, mags, phss, 0.0);
		}
		#endregion

		#region public methods: get & set

		/// <summary>
		/// Get the frequency axis metadata
		/// </summary>
		public SampledScale Axis
		{get{return this.freqAxis;}}

		/// <summary>
		/// Frequency response or time response?
		/// </summary>
		public ChannelSelect Channel
		{get {return ChannelSelect.ChannelC;}}

		/// <summary>
		/// Get the frequency axis and response
		/// </summary>
		/// <param name="axis">Copy of the frequency axis</param>
		/// <param name="mag">Magnitudes in dB</param>
		/// <param name="phs">Phase response array in radians</param>
		/// <param name="delay">Group delay in seconds</param>
		public void Get(out SampledScale axis, out double[] mag, out double[] phs, out double delay)
		{
            // The axis is cloned, and the 0.01 and 0.001 factors match the storage scales that Set
            // uses.
            axis = this.freqAxis.Duplicate();
			mag = new double[this.magnitudes.Length];
			phs = new double[this.phases.Length];

			FourierFacade.Transform(this.magnitudes, mag);
			FourierFacade.Transform(0.01, mag);

			FourierFacade.Transform(this.phases, phs);
			FourierFacade.Transform(0.001, phs);

			delay = this.groupDelay;
		}

		/// <summary>
		/// Set the frequency axis and response
		/// </summary>
		/// <param name="axis">New frequency axis</param>
		/// <param name="mag">Magnitudes in dB, limited to +/-200 dB</param>
		/// <param name="phs">Phase response array in radians</param>
		/// <param name="delay">Group delay in seconds</param>
		public void Set(SampledScale axis, double[] mag, double[] phs, double delay)
		{
			this.freqAxis = axis;
			this.magnitudes = new short[mag.Length];
			this.phases = new short[phs.Length];
			// The loop length comes from mag, so phs must be at least as long as mag.
			for (int i=0; i<magnitudes.Length; i++)
			{
				// Clamp to ±200 dB before scaling. For example, 250 dB is stored as 20000.
				double m = mag[i] < -200.0 ? -200.0 : mag[i];
				if (m > 200.0)
					m = 200.0;
				magnitudes[i] = (short) Math.Round(100.0*m);

				double p = phs[i];
				// Phases outside [-π, π] are wrapped before scaling to thousandths of a radian.
				if (p > Math.PI || p < -Math.PI)
					p = MathUtil.Wrap(phs[i], Math.PI);
				phases[i] = (short) Math.Round(1000.0*p);
			}
			this.groupDelay = delay;
			extremaDirty = true;
		}

		/// <summary>
		/// SetRaw stores the arrays without copying them.
		/// </summary>
		private void SetRaw(SampledScale axis, short[] mag, short[] phs, double delay)
		{
			this.freqAxis = axis;
			this.magnitudes = mag;
			this.phases = phs;
			this.groupDelay = delay;
			extremaDirty = true;
		}

		/// <summary>
		/// Straight line fit y = intercept + slope * x, optionally weighted by the supplied standard deviations.
		/// </summary>
		private void FitLine(double[] x, double[] y, int count, double[] sigma, int useWeights,
			out double intercept, out double slope, out double sigmaIntercept, out double sigmaSlope,
			out double chi2, out double quality)
		{
			int i;
			double weight, t, meanX;
			double sumX = 0;
			double sumY = 0;
			double sumT2 = 0;
			slope = 0;
			double sumWeights;

			if (useWeights != 0)
			{
				sumWeights = 0;
				for (i=0; i<count; i++)
				{
					// Each weight is 1/σ², so a zero σ gives an infinite weight. EstimateDelay
					// clamps σ to avoid this.
					weight = 1.0 / (sigma[i] * sigma[i]);
					sumWeights += weight;
					sumX += x[i] * weight;
					sumY += y[i] * weight;
				}
			}
			else
			{
				for (i=0; i<count; i++)
				{
					sumX += x[i];
					sumY += y[i];
				}
				sumWeights = count;
			}

			meanX = sumX / sumWeights;
			if (useWeights != 0)
			{
				for (i=0; i<count; i++)
				{
					t = (x[i] - meanX) / sigma[i];
					sumT2 += t * t;
					slope = slope + t * y[i] / sigma[i];
				}
			}
			else
			{
				for (i=0; i<count; i++)
				{
					t = x[i] - meanX;
					sumT2 += t * t;
					slope = slope + t * y[i];
				}
			}

			// sumT2 is zero when all x are equal, and the division then gives a non-finite slope.
			slope = slope / sumT2;
			intercept = (sumY - sumX * slope) / sumWeights;
			sigmaIntercept = Math.Sqrt((1.0 + sumX * sumX / (sumWeights * sumT2)) / sumWeights);
			sigmaSlope = Math.Sqrt(1.0 / sumT2);
			chi2 = 0;
			quality = 1.0;

			if (useWeights == 0)
			{
				for (i=0; i<count; i++)
				{
					double r = y[i] - intercept - slope * x[i];
					chi2 = chi2 + r * r;
				}
				// The unweighted path needs count > 2, because the residual spread divides by
				// count - 2.
				double sigData = Math.Sqrt(chi2 / (count - 2));
				sigmaIntercept = sigmaIntercept * sigData;
				sigmaSlope = sigmaSlope * sigData;
				return;
			}

			for (i=0; i<count; i++)
			{
				double r = (y[i] - intercept - slope * x[i]) / sigma[i];
				chi2 = chi2 + r * r;
			}
			if (count > 2)
				quality = 0;
		}

		/// <summary>
		/// Estimate the group delay from the slope of the phase, weighted by the power of each bin.
		/// </summary>
		/// <param name="power">Power of each bin</param>
		/// <param name="phase">Unwrapped phase of each bin, in radians</param>
		/// <param name="binWidth">Bin width, in hertz</param>
		/// <returns>Group delay, in seconds</returns>
		private double EstimateDelay(double[] power, double[] phase, double binWidth)
		{
			double[] bins = new double[phase.Length];
			double[] sigma = new double[phase.Length];
			double intercept, slope, sigmaIntercept, sigmaSlope, chi2, quality, delay;
			for (int i=0; i<phase.Length; i++)
			{
				bins[i] = i;
				// σ = 1/power, clamped to [1e-9, 1e9], so strong bins dominate the fit and
				// zero-power bins still give a finite σ.
				sigma[i] = MathUtil.ClampDouble(1.0 / power[i], 1e-09, 1e+09);
			}
			FitLine(bins, phase, phase.Length, sigma, 1, out intercept, out slope, out sigmaIntercept, out sigmaSlope, out chi2, out quality);
			// The slope is in radians per bin, and the delay is its negative over 2π·binWidth. For
			// example, a slope of -0.0628 rad/bin with 10 Hz bins gives 0.001 s.
			delay = slope / (2.0 * Math.PI * binWidth);
			return -delay;
		}

		/// <summary>
		/// Set this response from a linear spectrum, integrated over the bands of a 24 bands/oct scale.
		/// </summary>
		/// <param name="magnitude">Linear magnitudes of the spectrum bins</param>
		/// <param name="phase">Phases of the spectrum bins, in radians</param>
		/// <param name="binWidth">Bin width, in hertz</param>
		public void FromTimeSeries(double[] magnitude, double[] phase, double binWidth)
		{
			// The response is always rebuilt on the 24 bands/oct scale, whatever axis it had
			// before.
			SampledScale axis = LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave);
			Initialize(axis);
			VectorMath.UnwrapPhase(phase);
			// magnitude is squared in place, so the caller's array becomes power. Squaring must
			// happen before EstimateDelay, which uses power as weights.
			VectorMath.SquareVectorRange(magnitude, 0, magnitude.Length);
			double delay = EstimateDelay(magnitude, phase, binWidth);

			for (int i=0; i<phase.Length; i++)
			{
				phase[i] = MathUtil.Wrap(phase[i], Math.PI);
				// Adding back the linear phase of the estimated delay leaves a residual phase; the
				// delay itself is kept in groupDelay.
				phase[i] = MathUtil.Wrap(phase[i] + i * binWidth * 2.0 * Math.PI * delay, Math.PI);
			}
			groupDelay = delay;
			VectorMath.UnwrapPhase(phase);

			double loF = 0, hiF = 0, power = 0, phaseSum = 0;
			bool inRange = false;

			for (int i=0; i<axis.BandCount; i++)
			{
				// While inRange stays true, no new integration is done and the previous band's
				// power and phase are repeated.
				if (!inRange)
				{
					loF = axis.LowerEdgeFrequency(i);
					hiF = axis.UpperEdgeFrequency(i);
					power = VectorMath.IntegrateSamples(magnitude, binWidth, loF, hiF, VectorMath.IntegrationMode.Averaged, out inRange);
					phaseSum = VectorMath.IntegrateSamples(phase, binWidth, loF, hiF, VectorMath.IntegrationMode.Averaged, out inRange);
				}

				// 1000*log10(power) is hundredths of a dB of power. For example, power 2 gives
				// 3.01 dB, stored as 301. The 1e±20 limits match ±20000, that is ±200 dB.
				if (power < 1e-20)
					magnitudes[i] = -20000;
				else if (power > 1e+20)
					magnitudes[i] = 20000;
				else
					magnitudes[i] = (short) Math.Round(1000.0 * Math.Log10(power));

				phases[i] = (short) Math.Round(1000.0 * MathUtil.Wrap(phaseSum, Math.PI));
			}

			extremaDirty = true;
		}

		private void UpdateExtremes()
		{
			if (!extremaDirty)
				return;

			// Requires at least one band; an empty array throws here.
			magMax = magnitudes[0];
			magMin = magnitudes[0];
			phaseMax = phases[0];
			phaseMin = phases[0];

			for (int i=1; i<magnitudes.Length; i++)
			{
				if (magnitudes[i] > magMax)
					magMax = magnitudes[i];
				if (magnitudes[i] < magMin)
					magMin = magnitudes[i];
				if (phases[i] > phaseMax)
					phaseMax = phases[i];
				if (phases[i] < phaseMin)
					phaseMin = phases[i];
			}

			extremaDirty = false;
		}

		/// <summary>
		/// Clone this response
		/// </summary>
		/// <returns></returns>
		public FrequencyResponse Clone()
		{
			FrequencyResponse resp = new FrequencyResponse();
			// The clone shares the axis object but gets its own copies of the arrays.
			resp.SetRaw(freqAxis, (short[])magnitudes.Clone(), (short[])phases.Clone(), groupDelay);
			return resp;
		}

		/// <summary>
		/// Group delay, in seconds.
		/// </summary>
		public double Delay
		{ get { return this.groupDelay; } }

		/// <summary>
		/// Access the response at the bin nearest the given frequency.
		/// </summary>
		/// <param name="frequency">Frequency in Hertz</param>
		/// <param name="mag">magnitude, in db</param>
		/// <param name="phase">Phase in radians</param>
		public void SampleAt(double frequency, out double mag, out double phase)
		{
            int n = freqAxis.ClampedIndexOfFrequency(frequency);
			mag = 0.01 * magnitudes[n];
			phase = 0.001 * this.phases[n];
		}

		/// <summary>
		/// Access the magnitude response at the bin nearest the given frequency.
		/// </summary>
		/// <param name="frequency">Frequency in Hertz</param>
		/// <returns></returns>
		/// <seealso cref="SampleAt(double,out double,out double)"/>
		public double MagnitudeAt(double frequency)
		{
            int n = freqAxis.ClampedIndexOfFrequency(frequency);
			return 0.01 * magnitudes[n];
		}

		/// <summary>
		/// Returns the maximum magnitude value in the response.
		/// </summary>
		public double MaxMagnitude()
		{
			UpdateExtremes();
			return 0.01 * magMax;
		}

		/// <summary>
		/// Returns the minimum magnitude value in the response.
		/// </summary>
		public double MinMagnitude()
		{
			UpdateExtremes();
			return 0.01 * magMin;
		}

		/// <summary>
		/// Add a constant shift of the magnitude response
		/// </summary>
		/// <param name="shiftdb"></param>
		public void ShiftMagnitude(double shiftdb)
		{
			// The shift is rounded to 0.01 dB. The short addition is unchecked, so a sum beyond
			// 32767 wraps to a negative value.
			short shift = (short) Math.Round(100.0*shiftdb);
			for (int i=0; i<magnitudes.Length; i++)
				magnitudes[i] = (short) (magnitudes[i] + shift);

			extremaDirty = true;
		}

		/// <summary>
		/// Access the phase response at the bin nearest the given frequency.
		/// </summary>
		/// <param name="frequency">Frequency in Hertz.</param>
		/// <returns>Phase in radians</returns>
		public double PhaseAt(double frequency)
		{
            int n = freqAxis.ClampedIndexOfFrequency(frequency);
			return 0.001 * phases[n];
		}

		/// <summary>
		/// Returns the maximum phase value in the response, in radians.
		/// </summary>
		/// <returns></returns>
		public double MaxPhase()
		{
			UpdateExtremes();
			return 0.001 * phaseMax;
		}

		/// <summary>
		/// Returns the minimum phase value in the response, in radians.
		/// </summary>
		/// <returns></returns>
		public double MinPhase()
		{
			UpdateExtremes();
			return 0.001 * phaseMin;
		}

		/// <summary>
		/// Add a constant shift of the group delay, in seconds
		/// </summary>
		/// <param name="psishiftrad"></param>
		public void ShiftDelay(double psishiftrad)
		{
			groupDelay += psishiftrad;
			extremaDirty = true;
		}

		/// <summary>
		/// Invert the polarity: the phase response is shifted by pi and wrapped to [-pi, pi].
		/// </summary>
		public void WrapPhase()
		{
            SampledScale axis;
			double mg;
			double[] mag, psi;
			Get(out axis, out mag, out psi, out mg);
			for (int i=0; i<axis.BandCount; i++)
			{
				// Adding π and wrapping inverts polarity. Set then requantizes every band.
				double P = psi[i] + Math.PI;
				psi[i] = MathUtil.Wrap(P, Math.PI);
			}

			Set(axis, mag, psi, mg);
		}
		#endregion

		#region public methods: generic response operators

		private void Combine(FrequencyResponse aLogResp, CombineMode eOperType)
		{
            SampledScale axis;
			double mg;
			double[] magnit, psi0;
			Get(out axis, out magnit, out psi0, out mg);

			double mg2;
			double[] magnit2, psi2;
            // When the scales differ, the other response is first resampled onto this axis.
            if (freqAxis.MatchesScale(aLogResp.Axis))
                aLogResp.Get(out axis, out magnit2, out psi2, out mg2);
			else
			{
                FrequencyResponse respInterp = aLogResp.Resample(freqAxis.Duplicate());
                respInterp.Get(out axis, out magnit2, out psi2, out mg2);
			}

			switch (eOperType)
			{
				case CombineMode.Cascade :
				{
					double dTauMin=0;
					double dTau0=0;
					double dTau2=0;

					// The smaller of the two delays becomes the common delay; the excess of the
					// other is turned into phase over the center frequencies.
					if(mg<mg2)
					{
						dTauMin = mg;
						dTau2 = mg2-mg;
					}
					else
					{
						dTauMin = mg2;
						dTau0 = mg-mg2;
					}


					double[] omg = this.freqAxis.GetCenterFrequencies();
					double[] omg2 = new double[omg.Length];
					System.Array.Copy(omg, 0, omg2, 0, omg.Length);
					FourierFacade.Transform(2.0*Math.PI*dTau0, omg);
					FourierFacade.InverseTransform(omg, psi0);
					FourierFacade.Transform(2.0*Math.PI*dTau2, omg2);
					FourierFacade.InverseTransform(omg2, psi2);					
					
					FourierFacade.Transform(0.05 * Math.Log(10.0), magnit);
					FourierFacade.Transform(magnit);					
					FourierFacade.Transform(0.05 * Math.Log(10.0), magnit2);
					FourierFacade.Transform(magnit2);					

					FourierFacade.Transform(magnit2, psi2, magnit, psi0);
					FourierFacade.InverseTransform(magnit);
					FourierFacade.Transform(20.0/Math.Log(10.0), magnit);

					mg = dTauMin;
					break;
				}
				case CombineMode.Add :
				{
					FourierFacade.Normalize(magnit2, magnit);
					FourierFacade.Normalize(psi2, psi0);
					mg += mg2;
					break;
				}
				case CombineMode.Subtract :
				{
					FourierFacade.InverseTransform(magnit2, magnit);
					FourierFacade.InverseTransform(psi2, psi0);
					mg -= mg2;
					break;
				}
			}

			// The result stays on this axis and is requantized by Set, including the ±200 dB
			// clamp.
			Set(this.freqAxis, magnit, psi0, mg);
		}

		/// <summary>
		/// Frequency response concatenation: this response is extended by the appending response (convolution in the signal domain).
		/// </summary>
		/// <param name="AppendResp">Appended response</param>
		public void Cascade(FrequencyResponse AppendResp)
		{
			Combine(AppendResp, CombineMode.Cascade);
		}

		/// <summary>
		/// Add each responses in decibels & radians, using the left axis.
		/// </summary>
		/// <param name="AppendResp"></param>
		public void Add(FrequencyResponse AppendResp)
		{
			Combine(AppendResp, CombineMode.Add);
		}

		/// <summary>
		/// Subtract each responses in decibels & radians, using the left axis.
		/// </summary>
		/// <param name="AppendResp"></param>
		public void Subtract(FrequencyResponse AppendResp)
		{
			Combine(AppendResp, CombineMode.Subtract);
		}

		/// <summary>
		/// Interpolate this frequency response on another frequency axis, returning a new response.
		/// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public FrequencyResponse Resample(SampledScale axis)
		{
            // The same scale returns a clone without interpolation.
            if (axis.MatchesScale(this.freqAxis))
				return Clone();

			FrequencyResponse respOtemp = new FrequencyResponse(axis.Duplicate());

			double[] mags;
			double[] psis;
			double mg;
            SampledScale axiz;
			this.Get(out axiz, out mags, out psis, out mg);
			double[] efrqs = new double[axiz.BandCount];
			for (int i=0; i<axiz.BandCount; i++)
				efrqs[i] = axiz.OctaveOfPosition((double)i);


			// The spline end slopes are in dB per octave: the step between edge bands times bands
			// per octave. For example, 0.5 dB per band at 3 bands/oct is 1.5 dB/oct. Needs at
			// least two bands, and the axis must be an OctaveScale.
			double pt1 = (mags[1] - mags[0]) * ((OctaveScale)axiz).BandsPerOctave;
			double pt2 = (mags[(axiz.BandCount-1)] - mags[(axiz.BandCount-2)]) * ((OctaveScale)axiz).BandsPerOctave;
			double[] interpval = new double[axis.BandCount];
			// Interpolated magnitudes are bounded to ±200 dB, the same range Set allows.
			CubicSpline spline = new CubicSpline(axiz.BandCount, ref efrqs, ref mags, pt1, pt2, -200.0, 200.0);
			spline.EvaluateGrid(ref interpval, axis.OctaveOfPosition(0.0), axis.OctaveOfPosition(1.0)-axis.OctaveOfPosition(0.0), axis.BandCount);

			double[] interpval2 = new double[axis.BandCount];
			for (int i=0; i<axis.BandCount; i++)
			{
				// Phases are not splined; each target band takes the nearest source band, clamped
				// to valid indices.
				int nn = (int) Math.Round(axis.ConvertTo((double)i, (OctaveScale)this.freqAxis));
				if (nn < 0)
					nn = 0;
				else if (nn > psis.Length-1)
					nn = psis.Length-1;

				interpval2[i] = psis[nn];
			}
			respOtemp.Set(axis, interpval, interpval2, mg);

			return respOtemp;
		}

		/// <summary>
		/// Test
		/// </summary>
		public static void SelfTest()
		{
            SampledScale ax1 = LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric);
            SampledScale ax2 = LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave);
			FrequencyResponse resp1 = new FrequencyResponse(ax1);
			FrequencyResponse resp2 = new FrequencyResponse(ax2);

			Random ran = new Random();
			double[] mm = new double[ax1.BandCount];
			double[] pp = new double[ax1.BandCount];

			for (int i=0; i<ax1.BandCount; i++)
				pp[i] = ran.NextDouble() * Math.PI * 2 - Math.PI;
			resp1.Set(ax1, mm, pp, 0.0);
			resp2 = resp1.Resample(ax2);
		}

		/// <summary>
		/// Get a power response that represents the average of the spectrum, over the frequency band spanned by the supplied band carrier frequency and bandwidth.
		/// The equivalent bandwidth (ERB) of the band is used.
		/// </summary>
		/// <param name="fc">Band carrier frequency, on the same scale as the bins in this response. Use linear frequencies for this method's users sake.</param>
		/// <param name="erb">Band width, on the same scale as the bins in this response. Use linear frequencies for this method's users sake.</param>
		/// <param name="mag">Magnitude, in decibels</param>
		/// <param name="phase">Phase, in radians</param>
		public void AverageOverBand(double fc, double erb, out double mag, out double phase)
		{
            SampledScale ax = this.freqAxis.Duplicate();

            double rawFirstBin = ax.PositionOfOctave( fc - 0.5*erb);
            int idxFirstBin = (int) Math.Round( rawFirstBin );

            double rawLastBin = ax.PositionOfOctave( fc + 0.5*erb);
            int idxLastBin = (int) Math.Round( rawLastBin );

            // Each band's weight is its share of the linear frequency span, with the first and
            // last bands cut at the exact band edges.
            double bnDen = ax.FrequencyOfPosition(rawLastBin) - ax.FrequencyOfPosition(rawFirstBin);

			double accum = 0;
			double val = 0;
			double allPhases = 0;
            for (int iBin = idxFirstBin; iBin <= idxLastBin; iBin++)
			{
                // Bands outside the axis are skipped, so near the ends the weights sum to less
                // than 1.
                if (iBin < 0  ||  iBin >= ax.BandCount)
                    continue;
                double prevBin = ax.LowerEdgeFrequency(iBin);
                double currBin = ax.UpperEdgeFrequency(iBin);
				
                if (iBin == idxFirstBin)
                    prevBin = ax.FrequencyOfPosition(rawFirstBin);

                if (iBin == idxLastBin)
                    currBin = ax.FrequencyOfPosition(rawLastBin);

                double deltaBin = (currBin - prevBin) / bnDen;

				double iBinFrq = ax.OctaveOfPosition((double)iBin);
				val = MagnitudeAt(iBinFrq);
				// dB is converted to power before averaging; the mean is taken in power, not in
				// dB.
				accum += deltaBin * Math.Pow(10.0, val/10.0);
            }

			// The average power level
			mag = 10.0 * Math.Log10(accum);

			// The phase at the band's carrier frequency
			allPhases = PhaseAt(fc);
			phase = allPhases;

		}

		/// <summary>
		/// Get the average power levels of the magnitude response, averaged using the supplied equivalent rectangular bandwidths.
		/// The phase is taken at each band's carrier frequency.
		/// </summary>
		/// <param name="bwFreqAxis"></param>
		/// <returns></returns>
		public FrequencyResponse WithAxis(SampledScale bwFreqAxis)
		{
            double[] magBw = new double[bwFreqAxis.BandCount];
            double[] phsBw = new double[bwFreqAxis.BandCount];
			for (int iBin=0; iBin < bwFreqAxis.BandCount; iBin++)
			{
                double binFreqHz = bwFreqAxis.OctaveOfPosition((double)iBin);
                // Each target band averages over one band width of the target scale,
                // 1/BandsPerOctave.
                this.AverageOverBand(binFreqHz, 1.0 / ((OctaveScale)bwFreqAxis).BandsPerOctave, out magBw[iBin], out phsBw[iBin]);
			}

			FrequencyResponse respBw = new FrequencyResponse(bwFreqAxis);
			respBw.Set(bwFreqAxis, magBw, phsBw, groupDelay);
			return respBw;
		}

		/// <summary>
		/// Get the power intensity response, by averaging the magnitude response while taking the supplied equivalent rectangular bandwidths into account.
		/// </summary>
		/// <param name="bwFreqAxis"></param>
		/// <returns></returns>
		public FrequencyResponse DensityOnAxis(SampledScale bwFreqAxis)
		{
			FrequencyResponse resp = WithAxis(bwFreqAxis);
            SampledScale ax2;
			double[] magBw, psiBw;
			double mg;
			resp.Get(out ax2, out magBw, out psiBw, out mg);
			for (int i=0; i<ax2.BandCount; i++)
				magBw[i] += 10*Math.Log10(ax2.UpperEdgeFrequency(i)-ax2.LowerEdgeFrequency(i));
			resp.Set(ax2, magBw, psiBw, mg);
			return resp;
		}

		/// <summary>
		/// Get the response's combined broadband power
		/// </summary>
		/// <returns></returns>
		public double TotalPower()
		{
            SampledScale axis;
			double[] magBw, psiBw;
			double mg;
			Get(out axis, out magBw, out psiBw, out mg);

            double totPower = 0;
			for (int i=0; i<axis.BandCount; i++)
				totPower += Math.Pow(10.0, magBw[i]/10.0);

			totPower = 10.0 * Math.Log10(totPower);
			return totPower;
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
            short version = 1;
            fp.WriteInt16(version);

            // write reserved Int16
            short reserved16 = 0;
            fp.WriteInt16(reserved16);

            // write axis
            this.freqAxis.Write(fp);

            // array format
            int fmtFresp = 1;
            // Format 1 means the arrays are written through ByteCodec; Read also accepts format 0,
            // plain shorts.
            fp.WriteInt32(fmtFresp);

            // write original count
            fp.WriteInt32(magnitudes.Length);

            // represent array values at a lesser resolution
            short[] magred;
            // Each array is written as its original length, then the compressed length and the
            // compressed shorts.
            ByteCodec.Compress(magnitudes, true, 8, out magred);

            // write int
            fp.WriteInt32(magred.Length);

            // write short array
            for (int i = 0; i < magred.Length; ++i)
                fp.WriteInt16(magred[i]);

            // write original count
            fp.WriteInt32(phases.Length);

            // represent array values at a lesser resolution
            short[] phsred;
            ByteCodec.Compress(phases, true, 8, out phsred);

            // write int
            fp.WriteInt32(phsred.Length);

            // write short array
            for (int i = 0; i < phsred.Length; ++i)
                fp.WriteInt16(phsred[i]);

            // write delay
            fp.WriteDouble(groupDelay);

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
            int lenBox = fp.ReadInt32();
            if (lenBox <= 0)
                return -1;

            // read ordinary Int16
            short version = fp.ReadInt16();
            // Versions 0 and 1 are accepted.
            if (version < 0  ||  version > 1)
            {
                fp.SetPosition(startPos + lenBox);
                return -1;
            }

            // read reserved Int16
            short reserved16 = fp.ReadInt16();
            if (reserved16 >= 0)
            {
                // freqAxis must already exist, because it is filled in place; instances from the
                // public constructor have one.
                if (freqAxis.Read(fp) != 0)
                {
                    fp.SetPosition(startPos + lenBox);
                    return -1;
                }

                // read int
                int fmtFresp = fp.ReadInt32();
                switch (fmtFresp)
                {
                    case 0:
                        {
                            // read int
                            int iL = fp.ReadInt32();
                            if (iL < 0 || iL > MaxElements(fp, startPos + lenBox, sizeof(short)))
                            {
                                fp.SetPosition(startPos + lenBox);
                                return -1;
                            }
                            this.magnitudes = new short[iL];
                            for (int a = 0; a < iL; ++a)
                                this.magnitudes[a] = fp.ReadInt16();

                            // read int
                            int iP = fp.ReadInt32();
                            // The phase count must equal the magnitude count.
                            if (iP != iL || iP > MaxElements(fp, startPos + lenBox, sizeof(short)))
                            {
                                fp.SetPosition(startPos + lenBox);
                                return -1;
                            }
                            this.phases = new short[iP];
                            for (int a = 0; a < iP; ++a)
                                this.phases[a] = fp.ReadInt16();

                            // read double
                            this.groupDelay = fp.ReadDouble();
                            break;
                        }
                    case 1:
                        {
                            // read original count Int32
                            int magLen = fp.ReadInt32();

                            // read count Int32
                            int magCnt = fp.ReadInt32();
                            if (magLen < 0 || magCnt < 0 || magCnt > MaxElements(fp, startPos + lenBox, sizeof(short)) || magLen > 2 * magCnt)
                            {
                                fp.SetPosition(startPos + lenBox);
                                return -1;
                            }
                            // The bytes are read as 2 per compressed short, matching what Write
                            // emits; each value takes at least one byte.
                            byte[] magCpr = fp.ReadBytes(2 * magCnt);
                            ByteCodec.Decompress(magCpr, magLen, true, 8, out magnitudes);

                            // read original count Int32
                            int phsLen = fp.ReadInt32();

                            // read count Int32
                            int phsCnt = fp.ReadInt32();
                            if (phsLen != magLen || phsCnt < 0 || phsCnt > MaxElements(fp, startPos + lenBox, sizeof(short)))
                            {
                                fp.SetPosition(startPos + lenBox);
                                return -1;
                            }
                            byte[] phsCpr = fp.ReadBytes(2 * phsCnt);
                            ByteCodec.Decompress(phsCpr, phsLen, true, 8, out phases);

                            // read double
                            this.groupDelay = fp.ReadDouble();
                            break;
                        }
                }
                // An unknown format leaves the arrays unchanged and still returns 0.
                extremaDirty = true;
            }
            fp.SetPosition(startPos + lenBox);
            return 0;
        }

        private static long MaxElements(IBinaryReader fp, long blockEnd, int elementSize)
        {
            long remaining = blockEnd - fp.GetPosition();
            return remaining > 0 ? remaining / elementSize : 0;
        }
        #endregion

		#region Nested definitions
		private enum CombineMode
		{
			Cascade=0,
			Add=1,
			Subtract=2,
		}
		#endregion
	} // end-of-class FrequencyResponse
	#endregion

}
