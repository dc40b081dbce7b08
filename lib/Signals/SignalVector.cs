namespace Signals
{
    /// <summary>
    /// A signal as magnitude and unwrapped phase (a Phasor) per frequency of its grid.
    /// </summary>
    public class SignalVector
    {
        private Phasor[] values;

        public SignalVector(SignalContext context)
        {
            Context = context;
            values = new Phasor[context.Count];
            for (var i = 0; i < values.Length; i++)
            {
                values[i] = new Phasor(new GainValue(0.0), new Phase(0.0));
            }
        }

        public SignalContext Context { get; private set; }

        public int Length => values.Length;

        public Phasor this[int index]
        {
            get => values[index];
            set => values[index] = value;
        }

        public void CopyFrom(SignalVector source)
        {
            Context = source.Context;
            values = (Phasor[])source.values.Clone();
        }

        /// <summary>
        /// Applies a spectrum on the same grid: magnitudes multiply, phases add.
        /// </summary>
        public void Multiply(Spectrum spectrum)
        {
            for (var i = 0; i < values.Length; i++)
            {
                Apply(i, spectrum[i]);
            }
        }

        /// <summary>
        /// Applies the filter's response at each value's frequency.
        /// </summary>
        public void Multiply(FilterTransferFunction filter)
        {
            for (var i = 0; i < values.Length; i++)
            {
                Apply(i, filter.PhasorAt(Context[i]));
            }
        }

        private void Apply(int index, Phasor factor)
        {
            values[index] = new Phasor(new GainValue(values[index].Magnitude.Value * factor.Magnitude.Value),
                new Phase(values[index].Phase.Radians + factor.Phase.Radians));
        }
    }
}
