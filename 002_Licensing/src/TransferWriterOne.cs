namespace Licensing
{
    /// <summary>
    /// One channel per comma-separated file (the dialog's default type).
    /// </summary>
    internal class TransferWriterOne : TransferWriterBase
    {
        public TransferWriterOne() : base("csv", "FIR coefficients, one channel per file", 1, ",")
        {
        }
    }
}
