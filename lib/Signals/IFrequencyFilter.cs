namespace Signals
{
    /// <summary>
    /// A filter whose response can be read at any frequency (031's EQ bands).
    /// </summary>
    public interface IFrequencyFilter
    {
        s3.Complex ResponseAt(double frequency);
    }
}
