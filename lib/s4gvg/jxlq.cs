namespace s4gvg
{
    /// <summary>
    /// A virtual-EQ band as the EQ screen shows it (031's filter models implement it; nothing calls members through it).
    /// </summary>
    public interface jxlq
    {
    }
}
