namespace Dsp
{
    /// <summary>
    /// Three detail levels.
    /// </summary>
    public enum Resolution
    {
        Coarse,

        Medium,

        Fine
    }
}
