using System.Collections.Generic;
using System.Linq;

namespace Signals
{
    /// <summary>
    /// The frequency grid (Hz) that the values of a signal or transfer function lie on.
    /// </summary>
    public class SignalContext
    {
        private readonly double[] frequencies;

        public SignalContext(IEnumerable<double> frequencies)
        {
            this.frequencies = frequencies.ToArray();
        }

        public int Count => frequencies.Length;

        public double this[int index] => frequencies[index];

        /// <summary>
        /// True when every frequency of the other grid is also on this one.
        /// </summary>
        public bool Covers(SignalContext other)
        {
            return other != null && other.frequencies.All(frequency => frequencies.Contains(frequency));
        }

        /// <summary>
        /// True when the other grid has the same frequencies in the same order.
        /// </summary>
        public bool Matches(SignalContext other)
        {
            return other != null && frequencies.SequenceEqual(other.frequencies);
        }
    }
}
