namespace s4sogll
{
    /// <summary>
    /// What changed on a TimedSample: its position (bolg), its orientation (bolh), its element
    /// definition (bolj) or its filter bank (boli: input configuration or filter).
    /// </summary>
    public enum SampleChange
    {
        bolg,
        bolh,
        bolj,
        boli
    }
}
