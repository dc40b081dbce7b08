namespace Licensing
{
    /// <summary>
    /// Eight channels per comma-separated file, one column each.
    /// </summary>
    internal class TransferWriterTwo : TransferWriterBase
    {
        public TransferWriterTwo() : base("csv", "FIR coefficients, 8 channels per file", 8, ",")
        {
        }
    }
}
