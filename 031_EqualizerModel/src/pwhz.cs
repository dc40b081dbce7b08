namespace Equalizer.Model
{
    /// <summary>
    /// One filter of an EQ band (the peak and shelf models implement it; nothing calls members through it).
    /// </summary>
    public interface pwhz
    {
    }
}
