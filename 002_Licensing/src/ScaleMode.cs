namespace Licensing
{
    public enum ScaleMode
    {
        Broadband,
        Octave,
        ThirdOctave,
        SixthOctave,
        TwelfthOctave,
        /// <summary>
        /// Members before Custom auto-number 0 to 4, so Custom at 256 leaves a gap.
        /// </summary>
        Custom = 256
    }
}
