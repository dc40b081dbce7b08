namespace Dsp
{
    /// <summary>
    /// Strictness of parsing.
    /// </summary>
    public enum ParseMode
    {
        Strict,

        Lenient
    }
}
