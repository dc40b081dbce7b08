/*
 * Lists filter alignment options, each carrying a short label and a longer description; only
 * PhaseMatched has a different label and description. Members take the values 0 to 3 in
 * declaration order.
 */
using System.ComponentModel;

namespace s3
{
    [DescriptionAttribute("Alignment")]
    public enum FilterAlignment
    {
        [LabelAttribute("None")]
        [DescriptionAttribute("None")]
        None,

        [LabelAttribute("-3dB")]
        [DescriptionAttribute("-3dB")]
        Minus3dB,

        [LabelAttribute("-6dB")]
        [DescriptionAttribute("-6dB")]
        Minus6dB,

        [LabelAttribute("Phase")]
        [DescriptionAttribute("Phase-Matched")]
        PhaseMatched
    }
}
