/*
 * Pairs an integer id with a label, both set only by the constructor.
 */
namespace BRASATRA.Plugin.LineArraySuspension
{
    public class Pinpoint
    {
        public int Id { get; private set; }
        public string Label { get; private set; }

        public Pinpoint(int id, string label)
        {
            Id = id;
            Label = label;
        }
    }
}
