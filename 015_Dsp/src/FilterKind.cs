/*
 * Lists the kinds of filter (IIR, third-octave spectrum and FIR), each tagged with matching label
 * and description attributes for display.
 */
using System.ComponentModel;

namespace s3
{
    [DescriptionAttribute("Kind of Filter")]
    public enum FilterKind
    {

        [LabelAttribute("IIR Filter")]
        [DescriptionAttribute("IIR Filter")]
        IirFilter,

        [LabelAttribute("1/3rd Spectrum")]
        [DescriptionAttribute("1/3rd Spectrum")]
        ThirdOctaveSpectrum,

        [LabelAttribute("FIR Filter")]
        [DescriptionAttribute("FIR Filter")]
        FirFilter
    }
}
