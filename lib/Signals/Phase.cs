namespace Signals
{
    /// <summary>
    /// A phase angle in radians, not wrapped to one turn.
    /// </summary>
    public class Phase
    {
        public Phase(double radians)
        {
            Radians = radians;
        }

        public double Radians { get; }
    }
}
