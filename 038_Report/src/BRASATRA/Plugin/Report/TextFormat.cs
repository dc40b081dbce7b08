/*
 * Lists the styles for report text; None comes first and is the default value.
 */
namespace BRASATRA.Plugin.Report
{
    public enum TextFormat
    {
        None,
        Highlighted,
        Annotation,
        Subscript,
        Superscript,
        Bold,
        Italic,
        TransparentText,
        Warning
    }
}
