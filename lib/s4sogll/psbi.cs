namespace s4sogll
{
    /// <summary>
    /// What changed on a TimedSample: its position (bolg), its orientation (bolh) or its element
    /// definition (bolj).
    /// </summary>
    public enum psbi
    {
        bolg,
        bolh,
        bolj
    }
}
