/*
 * Converts the plugin's alignment and text formats into the report library's cell styles and text
 * settings. ToCellAlignment looks the alignment up in a fixed table and throws for any value not
 * in it. ToTextBlock copies the text and derives the bold, italic and text-type settings from its
 * single format value.
 */
using System.Collections.Generic;
using BRASATRA.Plugin.Report;
using S4.Report.ReportModel;
using S4.Report;

namespace Licensing
{
    internal static class ReportMapping
    {
        private static readonly Dictionary<Alignment, CellStyle> alignments =
            new Dictionary<Alignment, CellStyle>
            {
                {Alignment.Left, CellStyle.Left},
                {Alignment.Center, CellStyle.Center},
                {Alignment.Right, CellStyle.Right},
                {Alignment.Neutral, CellStyle.Neutral}
            };

        internal static CellStyle ToCellAlignment(Alignment justification)
        {
            return alignments[justification];
        }

        internal static ReportCellText ToTextBlock(TextBlock textBlock)
        {
            var cellContentForText = new ReportCellText(textBlock.Text);
            // A single format can set at most one of the two flags: Bold gives bold text with the
            // normal type, and Italic gives italic text.
            cellContentForText.IsBold = textBlock.Format == TextFormat.Bold;
            cellContentForText.IsItalic = textBlock.Format == TextFormat.Italic;
            cellContentForText.TextType = ToTextType(textBlock.Format);
            return cellContentForText;
        }

        private static TextType ToTextType(TextFormat format)
        {
            if (format == TextFormat.TransparentText)
            {
                return TextType.TransparentText;
            }

            if (format == TextFormat.Warning)
            {
                return TextType.Warning;
            }

            // Every format other than TransparentText and Warning maps to the normal text type,
            // including Bold and Italic.
            return TextType.Normal;
        }
    }
}
