namespace Signals
{
    /// <summary>
    /// One value of an unwrapped signal or spectrum: a linear magnitude and a phase.
    /// </summary>
    public class Phasor
    {
        public Phasor(GainValue magnitude, Phase phase)
        {
            Magnitude = magnitude;
            Phase = phase;
        }

        public GainValue Magnitude { get; }

        public Phase Phase { get; }
    }
}
