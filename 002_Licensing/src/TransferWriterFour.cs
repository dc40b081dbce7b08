namespace Licensing
{
    /// <summary>
    /// Eight channels per tab-separated text file, one column each.
    /// </summary>
    internal class TransferWriterFour : TransferWriterBase
    {
        public TransferWriterFour() : base("txt", "FIR coefficients text, 8 channels per file", 8, "\t")
        {
        }
    }
}
