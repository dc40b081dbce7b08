namespace eaba
{
    /// <summary>
    /// One splay angle of a SplayTable: the angle in degrees and the label the system gives it (the angle as written
    /// where it gives none).
    /// </summary>
    public class SplayAngle
    {
        public SplayAngle(double angle, string label)
        {
            Angle = angle;
            Label = label;
        }

        public double Angle { get; }

        public string Label { get; }
    }
}
