/*
 * Thin layer over FrequencyResponse2 that supplies copy and clone operations and combine calls.
 * Each combine call forwards to CombineWith or CombineWithSelf with one CombineOperation. Apply
 * renders a converted copy, so this instance's data is left as it was.
 */
namespace s3 {
	public class SignalTransform: FrequencyResponse2 {
		protected SignalTransform () {
		}
		
		public SignalTransform (FilterSpec.PhaseMode phaseMode, Waveform.SampleFormat magnitudeFormat, Waveform.SampleFormat phaseFormat, SampledScale axis) : base(phaseMode, magnitudeFormat, phaseFormat, axis) {
		}
		
		public void CopyTo (SignalTransform target) {
			CopyInto(target);
		}
		
		public SignalTransform Clone() {
			SignalTransform result = new SignalTransform();
			CopyTo(result);
			return result;
		}
		
		public void Finish() {
			Format.ApplyPhaseMode();
		}
		
		public void Apply (AdditiveCore core) {
			// The decibel resampling runs on a clone, so plotting to core never alters this
			// instance.
			SignalTransform copy = Clone();
			ApplyResampleDecibel(copy);
			copy.PlotTo(core);
		}
		
		public void Add (SignalTransform other) {
			CombineWith(other, CombineOperation.Sum);
		}
		
		public void AddAll (SignalTransform[] others) {
			// Array covariance lets the array be passed as its base type without copying it.
			FrequencyResponse2[] responses = others;
			CombineWithSelf(responses, CombineOperation.Sum);
		}
		
		public void Subtract (SignalTransform other) {
			CombineWith(other, CombineOperation.Divide);
		}
		
		public void Multiply (SignalTransform other) {
			CombineWith(other, CombineOperation.Multiply);
		}
	}
}
