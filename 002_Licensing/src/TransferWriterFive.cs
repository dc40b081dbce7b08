namespace Licensing
{
    /// <summary>
    /// Sixteen channels per comma-separated file, one column each.
    /// </summary>
    internal class TransferWriterFive : TransferWriterBase
    {
        public TransferWriterFive() : base("csv", "FIR coefficients, 16 channels per file", 16, ",")
        {
        }
    }
}
