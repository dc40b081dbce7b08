using System;

namespace Signals
{
    /// <summary>
    /// A level in dB (040 calls it LevelValue; 002 reads Level also as vrgd, 040 as dxpo).
    /// </summary>
    public struct DecibelLevel
    {
        public DecibelLevel(double level)
        {
            Level = level;
        }

        /// <summary>
        /// The power ratio of <paramref name="value"/> to <paramref name="reference"/> in dB:
        /// 10·log10(value / reference), so a tenth gives -10 dB.
        /// </summary>
        public DecibelLevel(GainValue value, GainValue reference)
        {
            Level = 10d * Math.Log10(value.Value / reference.Value);
        }

        public double Level { get; }
    }
}
