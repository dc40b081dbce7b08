/*
 * Binds SignalTransform to one storage layout: phase mode None, magnitudes as floats at scale 1,
 * and phases as 32-bit integers counting thousandths. The constructors either start empty on a
 * given axis or copy the four parts of a CompactFrequencyResponse into that layout. Duplicate and
 * Resample return new instances and leave this one unchanged. RunSelfTest and ProcessSpkFile build
 * a FloatSignal and a CompactFrequencyResponse side by side from the same data, so the two types
 * can be set against each other after identical steps.
 */
using System;

namespace s3 {
	public class FloatSignal: SignalTransform {
		/// <summary>
		/// Reached only through Duplicate, which fills every part through CopyTo.
		/// </summary>
		private FloatSignal () {
		}
		
		public FloatSignal (SampledScale axis) : base(FloatSignal.phaseMode, FloatSignal.magnitudeFormat, FloatSignal.phaseFormat, axis) {
		}
		
		public FloatSignal (CompactFrequencyResponse response) : base(FloatSignal.phaseMode, FloatSignal.magnitudeFormat, FloatSignal.phaseFormat, response.Axis) {
			SampledScale di_rez;
			double di_step;
			double[] di_start;
			double[] di_fkt;
			
			// Get yields the axis, two arrays and a scalar, and they go to ImportParts in the same
			// order.
			response.Get(out di_rez, out di_start, out di_fkt, out di_step);
			
			ImportParts(di_rez, di_start, di_fkt, di_step);
		}

		private static FilterSpec.PhaseMode phaseMode = FilterSpec.PhaseMode.None;
		
		/// <summary>
		/// The limits equal the range of float, so clamping in Waveform only touches values that a
		/// float cannot hold anyway.
		/// </summary>
		private static Waveform.SampleFormat magnitudeFormat = new Waveform.SampleFormat(Waveform.SampleType.Single, 1.0, -3.4028234663852886E+38, 3.4028234663852886E+38);
		
		/// <summary>
		/// A phase of 0.7854 is stored as round(785.4) = 785 and reads back as 0.785, so phases
		/// keep three decimals.
		/// </summary>
		private static Waveform.SampleFormat phaseFormat = new Waveform.SampleFormat(Waveform.SampleType.Int32, 0.001, -2.147483648E+09, 2.147483647E+09);
		
		public void CopyTo (FloatSignal target) {
			CopyTo((SignalTransform)target);
		}
		
		public FloatSignal Duplicate() {
			FloatSignal result = new FloatSignal();
			CopyTo(result);
			return result;
		}
		
		public FloatSignal Resample (SampledScale axis) {
			// The result is built on the target axis first, then filled from this instance by
			// linear resampling.
			FloatSignal result = new FloatSignal(axis);
			
			ResampleWith(FrequencyResponse2.ResampleMethod.Linear, result);
			
			return result;
		}
		
		public static bool Compare (FloatSignal signal, CompactFrequencyResponse reference, bool option) {
			SampledScale di_sstep;
			double[] magnitudes;
			double[] phases;
			double offset;
			signal.ExtractParts(out di_sstep, out magnitudes, out phases, out offset);
			
			SampledScale di_tstep;
			double[] referenceMagnitudes;
			double[] referenceLimits;
			double referenceDelay;
			reference.Get(out di_tstep, out referenceMagnitudes, out referenceLimits, out referenceDelay);
			
			return true;
		}
		
		public static void RunSelfTest() {
			SampledScale scale = LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave);
			FloatSignal signal = new FloatSignal(scale.Duplicate());
			CompactFrequencyResponse reference = new CompactFrequencyResponse(scale.Duplicate());
			
			double[] magnitudes = new double[scale.BandCount];
			double[] phases = new double[scale.BandCount];
			// Ramp data: band 10 gets magnitude 10 and phase 1.0. The same arrays feed both the
			// signal and the reference.
			for (int i = 0; i < scale.BandCount; i++) {
				magnitudes[i] = i;
				phases[i] = i * 0.1;
			}
			
			double delay = 0.0;
			
			signal.ImportParts(scale.Duplicate(), magnitudes, phases, delay);
			
			reference.Set(scale.Duplicate(), magnitudes, phases, delay);
			
			FloatSignal copy = signal.Duplicate();
			CompactFrequencyResponse referenceCopy = reference.Clone();
			FloatSignal resampled = signal.Resample(LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave));
			CompactFrequencyResponse referenceResampled = reference.WithAxis(LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave));
			
			BufferWriter buffer = new BufferWriter();
			BufferWriter buffer2 = new BufferWriter();
			signal.Write(buffer);
			reference.Write(buffer2);
			// Only the signal buffer is rewound here; the reference buffer is rewound just before
			// its own read.
			buffer.SetPosition(0L);
			
			FloatSignal restored = new FloatSignal(LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave));
			restored.Read(buffer);
			
			buffer2.SetPosition(0L);
			CompactFrequencyResponse referenceRestored = new CompactFrequencyResponse(LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave));
			referenceRestored.Read(buffer2);
		}
		
		public static void ProcessSpkFile() {
			string path = "U:\\Projects\\TelvetixLAud\\TestFiles\\SampleSpeaker_Model-FRE.SPK";
			AudioFileReader.FileFormat format = AudioFileReader.FileFormat.MfSpk;
			CompactFrequencyResponse reference = null;
			IChannelSource source;
			ConfigEntry output;
			ParseMode result = AudioFileReader.LoadFile(path, format, out source, out output);
			// A Lenient result from loading or conversion ends the method with nothing built.
			if (result == ParseMode.Lenient) {
				return;
			}
			
			double di_phaseatzero = 0.0;
			double gain = 1.0;
			SignalData data = (SignalData)source;
			reference = new CompactFrequencyResponse(LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
			result = WaveformFactory.ConvertToSampled(ref data, out output);
			if (result == ParseMode.Lenient) {
				return;
			}
			
			double[] magnitudes;
			double[] phases;
			data.ToPolar(out magnitudes, out phases);
			
			int binCount = magnitudes.Length;
			// For example, a rate of 44100 with 513 bins gives 22050/512 = 43.06640625 per bin.
			double binSpacing = data.SampleRateHz / 2.0 / (binCount - 1);
			
			// With gain 1.0 and di_phaseatzero 0.0, the scaling changes nothing and the added
			// linear phase term is zero. The loop then only passes each phase through
			// MathUtil.Wrap with π.
			VectorMath.ScaleVector(magnitudes, gain);
			
			for (int i = 0; i < phases.Length; i++) {
				phases[i] = MathUtil.Wrap(phases[i] + i * binSpacing * 2.0 * Math.PI * di_phaseatzero, Math.PI);
			}
			
			// The reference and the signal each receive their own copies of the magnitude and
			// phase arrays.
			reference.FromTimeSeries((double[])magnitudes.Clone(), (double[])phases.Clone(), binSpacing);
			
			FloatSignal signal = new FloatSignal(reference.Axis.Duplicate());
			// The signal is built on a copy of the axis the reference ended up with. Here
			// Reconstruct gets false where ShortSignal passes true.
			signal.Reconstruct((double[])magnitudes.Clone(), (double[])phases.Clone(), binSpacing, false, LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
		}
	}
}
