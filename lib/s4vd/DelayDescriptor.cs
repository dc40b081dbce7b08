using BRASATRA.VirtualDSP.Schema;

namespace s4vd
{
    /// <summary>
    /// A delay block of a channel: its longest delay and its step, in seconds.
    /// </summary>
    public class DelayDescriptor
    {
        public DelayDescriptor(string id, BlockAvailability availability, double maximum, double step)
        {
            Id = id;
            Availability = availability;
            Maximum = maximum;
        }

        public string Id { get; }

        public BlockAvailability Availability { get; }

        public double Maximum { get; }
    }
}
