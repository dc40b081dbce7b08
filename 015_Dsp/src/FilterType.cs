/*
 * Lists filter response types, from low-pass and high-pass through all-pass and two peak variants
 * to low and high shelves, each with a label and description of the same text. Members take the
 * implicit values 0 to 6 in declaration order, so inserting or reordering members changes the
 * numeric values of later ones.
 */
using System;
using System.ComponentModel;

namespace s3
{
    [DescriptionAttribute("Type")]
    public enum FilterType
    {

        [LabelAttribute("Low-Pass")]
        [DescriptionAttribute("Low-Pass")]
        LowPass,

        [LabelAttribute("High-Pass")]
        [DescriptionAttribute("High-Pass")]
        HighPass,

        [LabelAttribute("All-Pass")]
        [DescriptionAttribute("All-Pass")]
        AllPass,

        [LabelAttribute("Peak")]
        [DescriptionAttribute("Peak")]
        Peak,

        [LabelAttribute("Peak Sym")]
        [DescriptionAttribute("Peak Sym")]
        PeakSymmetric,

        [LabelAttribute("Low-Shelf")]
        [DescriptionAttribute("Low-Shelf")]
        LowShelf,

        [LabelAttribute("High-Shelf")]
        [DescriptionAttribute("High-Shelf")]
        HighShelf
    }
}
