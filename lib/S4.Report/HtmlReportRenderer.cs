using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using S4.Report.ReportModel;

namespace S4.Report
{
    /// <summary>
    /// Writes a report as one HTML page with its images embedded.
    /// </summary>
    internal class HtmlReportRenderer : ReportRenderer
    {
        private readonly StringBuilder html = new StringBuilder();

        protected override void Begin(TitlePage titlePage)
        {
            html.Append("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>")
                .Append(Encode(titlePage == null ? "" : titlePage.Title)).Append("</title><style>")
                .AppendFormat(CultureInfo.InvariantCulture, "body{{font-family:sans-serif;font-size:{0}pt;margin:{1}mm}}", Layout.Style.GetTextFormat(TextType.Normal).FontSize, Layout.Margin)
                .AppendFormat(CultureInfo.InvariantCulture, "td{{padding:{0}pt;vertical-align:top}}", Layout.Style.CellSpacing)
                .Append("table{border-collapse:collapse}.grid td{border:1px solid #888}.pagebreak{page-break-before:always}")
                .Append("</style></head><body>\n");
            WriteHeaderFooter(Layout.Style.Header, "header");
            if (titlePage != null && titlePage.Title.Length > 0)
            {
                html.Append("<h1>").Append(Encode(titlePage.Title)).Append("</h1>\n");
                foreach (string line in titlePage.Lines)
                {
                    html.Append("<p>").Append(Encode(line)).Append("</p>\n");
                }
            }
        }

        protected override void Heading(string title, int level)
        {
            int tag = Math.Min(level, 6);
            html.AppendFormat("<h{0}>{1}</h{0}>\n", tag, Encode(title));
        }

        protected override void Paragraph(ReportParagraph paragraph)
        {
            html.AppendFormat("<p style=\"text-align:{0}\">", Align(paragraph.Alignment));
            foreach (ReportCellText text in paragraph.Texts)
            {
                ReportTextFormat format = Layout.Style.GetTextFormat(text.TextType);
                html.AppendFormat(CultureInfo.InvariantCulture, "<span style=\"font-size:{0}pt;color:{1};font-weight:{2};font-style:{3}\">{4}</span>",
                    format.FontSize, ColorTranslator.ToHtml(format.Color), text.IsBold || format.IsBold ? "bold" : "normal", text.IsItalic ? "italic" : "normal", Encode(text.Text));
            }

            html.Append("</p>\n");
        }

        protected override void Table(ReportTable table)
        {
            bool[,] covered = CoveredCells(table);
            html.Append("<table");
            if (table.IsBordered && Layout.Style.ShowGrid)
            {
                html.Append(" class=\"grid\"");
            }

            html.Append(" style=\"");
            if (table.WidthMode == TableWidthMode.Fixed)
            {
                html.AppendFormat(CultureInfo.InvariantCulture, "width:{0}%;", table.Width);
            }

            if (table.EvenlySpacedColumns)
            {
                html.Append("table-layout:fixed;");
            }

            if (table.Alignment != TableAlignment.Left)
            {
                html.Append(table.Alignment == TableAlignment.Center ? "margin:0 auto" : "margin-left:auto");
            }

            html.Append("\">\n");
            for (int row = 0; row < table.Rows; row++)
            {
                html.Append("<tr>");
                for (int column = 0; column < table.Columns; column++)
                {
                    if (covered[row, column])
                    {
                        continue;
                    }

                    ReportCell cell = table.GetFormat(row, column);
                    ReportCellFormat format = ResolveCell(cell);
                    html.Append("<td");
                    if (cell != null && cell.ColumnSpan > 0)
                    {
                        html.AppendFormat(" colspan=\"{0}\"", cell.ColumnSpan + 1);
                    }

                    if (cell != null && cell.RowSpan > 0)
                    {
                        html.AppendFormat(" rowspan=\"{0}\"", cell.RowSpan + 1);
                    }

                    html.AppendFormat(" style=\"background:{0};color:{1};font-weight:{2};font-style:{3};text-align:{4}\">",
                        ColorTranslator.ToHtml(format.BackColor), ColorTranslator.ToHtml(format.TextColor),
                        format.Style == CellStyle.Bold ? "bold" : "normal", format.Style == CellStyle.Italic ? "italic" : "normal",
                        Align(cell == null || !cell.Alignment.HasValue ? CellStyle.Left : cell.Alignment.Value));
                    html.Append(Encode(CellText(table, row, column))).Append("</td>");
                }

                html.Append("</tr>\n");
            }

            html.Append("</table>\n");
        }

        protected override void Image(ReportImage image)
        {
            if (image.Image == null)
            {
                return;
            }

            html.AppendFormat(CultureInfo.InvariantCulture, "<figure><img style=\"width:{0}%\" src=\"data:image/png;base64,{1}\"/>", image.Scale * 100, Convert.ToBase64String(Encode(image.Image, ImageFormat.Png)));
            if (image.Caption.Length > 0)
            {
                html.Append("<figcaption>").Append(Encode(image.Caption)).Append("</figcaption>");
            }

            html.Append("</figure>\n");
        }

        protected override void PageBreak()
        {
            html.Append("<div class=\"pagebreak\"></div>\n");
        }

        protected override void Spacer(int height)
        {
            html.AppendFormat("<div style=\"height:{0}pt\"></div>\n", height);
        }

        protected override void BeginColumns(double ratio)
        {
            html.AppendFormat(CultureInfo.InvariantCulture, "<table style=\"width:100%\"><tr><td style=\"width:{0}%\">\n", ratio * 100);
        }

        protected override void NextColumn()
        {
            html.Append("</td><td>\n");
        }

        protected override void EndColumns()
        {
            html.Append("</td></tr></table>\n");
        }

        protected override void End(Stream stream)
        {
            WriteHeaderFooter(Layout.Style.Footer, "footer");
            html.Append("</body></html>\n");
            byte[] bytes = new UTF8Encoding(false).GetBytes(html.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// One page: page fields read 1 of 1.
        /// </summary>
        private void WriteHeaderFooter(ReportHeaderFooter places, string tag)
        {
            if (places.IsEmpty)
            {
                return;
            }

            html.AppendFormat("<{0}><table style=\"width:100%\"><tr>", tag);
            foreach (var place in new[] { places.Left, places.Center, places.Right })
            {
                html.Append("<td>").Append(place == null ? "" : Encode(place.GetText(1, 1))).Append("</td>");
            }

            html.AppendFormat("</tr></table></{0}>\n", tag);
        }

        private static string Align(CellStyle alignment)
        {
            return alignment == CellStyle.Center ? "center" : alignment == CellStyle.Right ? "right" : "left";
        }

        private static string Encode(string text)
        {
            return WebUtility.HtmlEncode(text ?? "");
        }
    }
}
