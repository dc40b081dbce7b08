/*
 * Lists filter response shapes, each with label and description attributes for display. The member
 * named Biquad carries the label and description Sallen-Key, so displayed text and member name
 * differ. Members are numbered 0 to 5 in declaration order.
 */
using System.ComponentModel;

namespace s3
{
    [DescriptionAttribute("Shape")]
    public enum FilterShape
    {

        [LabelAttribute("Butterworth")]
        [DescriptionAttribute("Butterworth")]
        Butterworth,

        [LabelAttribute("Chebyshev I")]
        [DescriptionAttribute("Chebyshev I")]
        ChebyshevI,

        [LabelAttribute("Chebyshev II")]
        [DescriptionAttribute("Chebyshev II")]
        ChebyshevII,

        [LabelAttribute("Bessel")]
        [DescriptionAttribute("Bessel")]
        Bessel,

        [LabelAttribute("Linkwitz-Riley")]
        [DescriptionAttribute("Linkwitz-Riley")]
        LinkwitzRiley,

        [LabelAttribute("Sallen-Key")]
        [DescriptionAttribute("Sallen-Key")]
        Biquad
    }
}
