namespace s4vd
{
    /// <summary>
    /// The ids of a channel's blocks: the block kind, and for delays their number in the channel.
    /// </summary>
    public static class DescriptorFactory
    {
        public static string CreateFirId()
        {
            return "FIR";
        }

        public static string CreateDelayId(int number)
        {
            return "Delay" + number;
        }
    }
}
