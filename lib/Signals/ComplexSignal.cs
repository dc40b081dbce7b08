using System.Numerics;

namespace Signals
{
    /// <summary>
    /// A signal as one complex value per frequency of its grid.
    /// </summary>
    public class ComplexSignal
    {
        private Complex[] values;

        public ComplexSignal(SignalContext context)
        {
            Context = context;
            values = new Complex[context.Count];
        }

        /// <summary>
        /// A signal of zeros with no grid yet; CopyFrom gives it one.
        /// </summary>
        public ComplexSignal(int length)
        {
            values = new Complex[length];
        }

        public SignalContext Context { get; private set; }

        public int Length => values.Length;

        public Complex this[int index]
        {
            get => values[index];
            set => values[index] = value;
        }

        public void CopyFrom(ComplexSignal source)
        {
            Context = source.Context;
            values = (Complex[])source.values.Clone();
        }

        /// <summary>
        /// Adds value by value a signal on the same grid (a complex, coherent sum).
        /// </summary>
        public void Add(ComplexSignal other)
        {
            for (var i = 0; i < values.Length; i++)
            {
                values[i] += other.values[i];
            }
        }

        /// <summary>
        /// Multiplies value by value with a transfer function on the same grid.
        /// </summary>
        public void Multiply(TransferFunction transferFunction)
        {
            for (var i = 0; i < values.Length; i++)
            {
                values[i] *= transferFunction[i];
            }
        }

        /// <summary>
        /// Multiplies each value with the filter's response at the value's frequency.
        /// </summary>
        public void Multiply(FilterTransferFunction filter)
        {
            for (var i = 0; i < values.Length; i++)
            {
                values[i] *= filter.Evaluate(Context[i]);
            }
        }

        public void Multiply(Complex factor)
        {
            for (var i = 0; i < values.Length; i++)
            {
                values[i] *= factor;
            }
        }
    }
}
