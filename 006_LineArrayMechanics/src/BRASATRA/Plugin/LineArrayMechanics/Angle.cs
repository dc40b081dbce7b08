/*
 * Immutable pairing of a label with a numeric angle, both fixed once by the constructor.
 */
namespace BRASATRA.Plugin.LineArrayMechanics
{
    public class Angle
    {
        public string Label { get; private set; }
        public double Value { get; private set; }

        public Angle(string label, double angle)
        {
            Label = label;
            Value = angle;
        }
    }
}
