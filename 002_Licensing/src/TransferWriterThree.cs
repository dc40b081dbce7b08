namespace Licensing
{
    /// <summary>
    /// One channel per tab-separated text file.
    /// </summary>
    internal class TransferWriterThree : TransferWriterBase
    {
        public TransferWriterThree() : base("txt", "FIR coefficients text, one channel per file", 1, "\t")
        {
        }
    }
}
