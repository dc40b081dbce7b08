/*
 * Binds SignalTransform to a compact 16-bit layout with phase mode Shift. Magnitudes are stored in
 * hundredths and clamped to ±200, and phases in thousandths, wrapped within ±π. The class also
 * serves as an IChannelSource on a fixed channel. RunSelfTest pairs each signal operation with a
 * FrequencyResponse operation on the same data. ProcessSpkFile and LoadSpkFile turn a loaded
 * speaker file into both types. The two Compare…Resamples methods resample a loaded signal twice
 * and extract both results so they can be inspected side by side.
 */
using System;

namespace s3 {
	public class ShortSignal: SignalTransform, IChannelSource {
		/// <summary>
		/// Reached only through Duplicate, which fills every part through CopyTo.
		/// </summary>
		private ShortSignal () {
		}
		
		public ShortSignal (SampledScale axis) : base(ShortSignal.phaseMode, ShortSignal.magnitudeFormat, ShortSignal.phaseFormat, axis) {
		}
		
		public ShortSignal (FrequencyResponse response) : base(ShortSignal.phaseMode, ShortSignal.magnitudeFormat, ShortSignal.phaseFormat, response.Axis) {
			SampledScale di_rez;
			double di_step;
			double[] di_start;
			double[] di_fkt;
			
			// The arrays are handed to ImportParts in the order Get returned them.
			response.Get(out di_rez, out di_fkt, out di_start, out di_step);
			
			ImportParts(di_rez, di_fkt, di_start, di_step);
		}

		private static FilterSpec.PhaseMode phaseMode = FilterSpec.PhaseMode.Shift;
		
		/// <summary>
		/// At scale 0.01 the limit 200 is stored as 20000 and -95.0 as -9500, both well inside the
		/// Int16 range.
		/// </summary>
		private static Waveform.SampleFormat magnitudeFormat = new Waveform.SampleFormat (Waveform.SampleType.Int16, 0.01, -200.0, 200.0);
		
		/// <summary>
		/// This constructor sets the range to [-π, π] with periodic wrapping over 2π. π at scale
		/// 0.001 is stored as about 3142.
		/// </summary>
		private static Waveform.SampleFormat phaseFormat = new Waveform.SampleFormat(Waveform.SampleType.Int16, 0.001, Math.PI, true);
		
		public void CopyTo (ShortSignal target) {
			CopyTo((SignalTransform)target);
		}
		
		public ShortSignal Duplicate() {
			ShortSignal result = new ShortSignal();
			CopyTo(result);
			return result;
		}
		
		public ChannelSelect Channel {
			get {
				// The channel is fixed and does not depend on the stored data.
				return ChannelSelect.ChannelC;
			}
		}

		public ShortSignal Resample (double factor) {
			// The result starts on a copy of the current frequency axis, so the factor is applied
			// relative to this signal's own grid.
			ShortSignal result = new ShortSignal(Frequencies.Duplicate());
			
			ResampleInto(FrequencyResponse2.ResampleMethod.Linear, factor, result);
			
			return result;
		}
		
		public ShortSignal Resample (SampledScale axis) {
			ShortSignal result = new ShortSignal(axis);
			
			ResampleWith(FrequencyResponse2.ResampleMethod.Linear, result);
			
			return result;
		}
		
		public static bool Compare (ShortSignal signal, FrequencyResponse reference) {
			SampledScale di_sstep;
			double[] di_fmax;
			double[] di_fmin;
			double di_phasestep;
			signal.ExtractParts(out di_sstep, out di_fmax, out di_fmin, out di_phasestep);
			
			SampledScale di_tstep;
			double[] di_amplspectrum;
			double[] di_frequencies;
			double di_frequencystep;
			reference.Get(out di_tstep, out di_amplspectrum, out di_frequencies, out di_frequencystep);
			
			// The loop bound comes from the reference axis, but the same i also indexes the
			// signal's axis. The signal axis is therefore expected to have at least as many bands
			// as the reference axis.
			for (int i = 0; i < di_tstep.BandCount; i++) {
				double referenceMag;
				double referencePhase;
				reference.SampleAt(di_tstep.OctaveOfPosition(i), out referenceMag, out referencePhase);
				double signalMag;
				double signalPhase;
				signal.SampleBoth(di_sstep.OctaveOfPosition(i), out signalMag, out signalPhase);
			}
			
			return true;
		}
		
		public static void RunSelfTest() {
			SampledScale scale = LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave);
			ShortSignal signal = new ShortSignal(scale.Duplicate());
			FrequencyResponse reference = new FrequencyResponse(scale.Duplicate());
			
			double[] magnitudes = new double[scale.BandCount];
			double[] phases = new double[scale.BandCount];
			for (int i = 0; i < scale.BandCount; i++) {
				magnitudes[i] = i;
				phases[i] = i * 0.1;
			}
			
			// Unlike the FloatSignal self-test, a non-zero delay of 0.5 is used here.
			double delay = 0.5;
			
			signal.ImportParts(scale.Duplicate(), magnitudes, phases, delay);
			
			reference.Set(scale.Duplicate(), magnitudes, phases, delay);
			
			// From here on, each signal call is followed by its reference counterpart: Finish with
			// WrapPhase, SetValue with ShiftMagnitude, and AddOffset with ShiftDelay.
			signal.Finish();
			reference.WrapPhase();
			
			signal.SetValue(-95.0);
			reference.ShiftMagnitude(-95.0);
			
			signal.AddOffset(0.01);
			reference.ShiftDelay(0.01);
			
			ShortSignal copy = signal.Duplicate();
			FrequencyResponse referenceCopy = reference.Clone();
			// First round: the copies are resampled onto the metric axis, offset again, and then
			// merged back into the copies with Add and Cascade.
			ShortSignal resampled = copy.Resample(LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric));
			FrequencyResponse referenceResampled = referenceCopy.Resample(LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric));
			resampled.AddOffset(0.01);
			referenceResampled.ShiftDelay(0.01);
			copy.Add(resampled);
			referenceCopy.Cascade(referenceResampled);
			
			// Second round starts from fresh duplicates so the first round's merges don't carry
			// over. It resamples the originals onto the octave axis before Multiply.
			copy = signal.Duplicate();
			FrequencyResponse referenceCopy2 = reference.Clone();
			ShortSignal resampled2 = signal.Resample(LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave));
			FrequencyResponse referenceResampled2 = reference.WithAxis(LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave));
			resampled2.AddOffset(0.01);
			referenceResampled2.ShiftDelay(0.01);
			resampled2.SetValue(-0.5);
			referenceResampled2.ShiftMagnitude(-0.5);
			copy.Multiply(resampled2);
			referenceCopy2.Subtract(referenceResampled2);
			
			BufferWriter buffer = new BufferWriter();
			BufferWriter buffer2 = new BufferWriter();
			signal.Write(buffer);
			reference.Write(buffer2);
			// Each buffer is rewound right before it is read, so each read starts at the block
			// written by the matching Write.
			buffer.SetPosition(0L);
			
			ShortSignal restored = new ShortSignal(LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave));
			// The buffer was written with the 1/24-octave axis, while the read targets an octave-axis
			// instance.
			restored.Read(buffer);
			
			buffer2.SetPosition(0L);
			FrequencyResponse referenceRestored = new FrequencyResponse(LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave));
			referenceRestored.Read(buffer2);
		}
		
		/// <summary>
		/// Runs the same load, convert, polar-split and reconstruct steps as LoadSpkFile but does
		/// not keep the result.
		/// </summary>
		public static void ProcessSpkFile() {
			string path = "U:\\Projects\\TelvetixLAud\\TestFiles\\SampleSpeaker_Model-FRE.SPK";
			AudioFileReader.FileFormat format = AudioFileReader.FileFormat.MfSpk;
			FrequencyResponse reference = null;
			IChannelSource source;
			ConfigEntry output;
			ParseMode result = AudioFileReader.LoadFile(path, format, out source, out output);
			if (result == ParseMode.Lenient) {
				return;
			}
			
			double di_phaseatzero = 0.0;
			double gain = 1.0;
			SignalData data = (SignalData)source;
			reference = new FrequencyResponse(LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
			result = WaveformFactory.ConvertToSampled(ref data, out output);
			if (result == ParseMode.Lenient) {
				return;
			}
			
			double[] magnitudes;
			double[] phases;
			data.ToPolar(out magnitudes, out phases);
			
			int binCount = magnitudes.Length;
			// Bin spacing is half the sample rate spread over the n−1 gaps; for example a rate of
			// 48000 with 1025 bins gives 24000/1024 = 23.4375.
			double binSpacing = data.SampleRateHz / 2.0 / (binCount - 1);
			
			VectorMath.ScaleVector(magnitudes, gain);
			
			for (int i = 0; i < phases.Length; i++) {
				// di_phaseatzero is 0.0, so the added term vanishes and each phase is only wrapped
				// by MathUtil.Wrap with π.
				phases[i] = MathUtil.Wrap(phases[i] + i * binSpacing * 2.0 * Math.PI * di_phaseatzero, Math.PI);
			}
			
			reference.FromTimeSeries((double[])magnitudes.Clone(), (double[])phases.Clone(), binSpacing);
			
			ShortSignal signal = new ShortSignal(reference.Axis.Duplicate());
			// Reconstruct gets the 1/24-octave axis as its last argument, while the signal itself
			// sits on a copy of the reference's axis.
			signal.Reconstruct((double[])magnitudes.Clone(), (double[])phases.Clone(), binSpacing, true, LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
			
		}
		
		/// <summary>
		/// Returns null when either LoadFile or ConvertToSampled reports Lenient; otherwise returns
		/// the reconstructed signal.
		/// </summary>
		public static ShortSignal LoadSpkFile() {
			string path = "U:\\Projects\\TelvetixLAud\\TestFiles\\SampleSpeaker_Model-FRE.SPK";
			AudioFileReader.FileFormat format = AudioFileReader.FileFormat.MfSpk;
			FrequencyResponse reference = null;
			IChannelSource source;
			ConfigEntry output;
			ParseMode result = AudioFileReader.LoadFile(path, format, out source, out output);
			if (result == ParseMode.Lenient) {
				return null;
			}

			double di_phaseatzero = 0.0;
			double gain = 1.0;
			SignalData data = (SignalData)source;
			reference = new FrequencyResponse(LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
			result = WaveformFactory.ConvertToSampled(ref data, out output);
			if (result == ParseMode.Lenient) {
				return null;
			}
			
			double[] magnitudes;
			double[] phases;
			data.ToPolar(out magnitudes, out phases);
			
			int binCount = magnitudes.Length;
			double binSpacing = data.SampleRateHz / 2.0 / (binCount - 1);
			
			VectorMath.ScaleVector(magnitudes, gain);
			
			for (int i = 0; i < phases.Length; i++) {
				phases[i] = MathUtil.Wrap(phases[i] + i * binSpacing * 2.0 * Math.PI * di_phaseatzero, Math.PI);
			}
			
			reference.FromTimeSeries((double[])magnitudes.Clone(), (double[])phases.Clone(), binSpacing);
			
			ShortSignal signal = new ShortSignal(reference.Axis.Duplicate());
			signal.Reconstruct((double[])magnitudes.Clone(), (double[])phases.Clone(), binSpacing, true, LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
			return signal;
		}
		
		public static void CompareFirstResamples() {
			ShortSignal signal = ShortSignal.LoadSpkFile();
			if (signal == null) {
				return;
			}
			
			// The same loaded signal is resampled twice onto identical metric axes, so the two
			// extracted part sets come from identical inputs.
			ShortSignal first = signal.Resample(LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric));
			ShortSignal second = signal.Resample(LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric));
			
			SampledScale di_sstep;
			double[] firstMagnitudes;
			double[] firstPhases;
			double firstOffset;
			first.ExtractParts(out di_sstep, out firstMagnitudes, out firstPhases, out firstOffset);
			
			SampledScale di_sstep2;
			double[] secondMagnitudes;
			double[] secondPhases;
			double secondOffset;
			second.ExtractParts(out di_sstep2, out secondMagnitudes, out secondPhases, out secondOffset);
		}
		
		public static void CompareChainedResamples() {
			ShortSignal signal = ShortSignal.LoadSpkFile();
			if (signal == null) {
				return;
			}
			// One metric resample is shared as the source, and it goes back to 1/24 octave twice.
			// That isolates the second step from the first.
			ShortSignal metric = signal.Resample(LogScaleFactory.Create(LogScaleFactory.LogResolution.Metric));
			ShortSignal first = metric.Resample(LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
			ShortSignal second = metric.Resample(LogScaleFactory.Create(LogScaleFactory.LogResolution.TwentyFourthOctave));
			
			SampledScale di_sstep;
			double[] firstMagnitudes;
			double[] firstPhases;
			double firstOffset;
			first.ExtractParts(out di_sstep, out firstMagnitudes, out firstPhases, out firstOffset);
			
			SampledScale di_tstep;
			double[] secondMagnitudes;
			double[] secondPhases;
			double secondOffset;
			second.ExtractParts(out di_tstep, out secondMagnitudes, out secondPhases, out secondOffset);
		}
	}
}
