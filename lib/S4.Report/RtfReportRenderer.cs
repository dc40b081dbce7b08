using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using S4.Report.ReportModel;

namespace S4.Report
{
    /// <summary>
    /// Writes a report as a Rich Text document (A4) with page header and footer fields.
    /// </summary>
    internal class RtfReportRenderer : ReportRenderer
    {
        private const int TextWidthTwips = 9638;
        private readonly StringBuilder body = new StringBuilder();
        private readonly List<Color> colors = new List<Color>();

        protected override void Begin(TitlePage titlePage)
        {
            WriteHeaderFooter(Layout.Style.Header, "header");
            WriteHeaderFooter(Layout.Style.Footer, "footer");
            if (titlePage != null && titlePage.Title.Length > 0)
            {
                Heading(titlePage.Title, 1);
                foreach (string line in titlePage.Lines)
                {
                    body.Append("\\pard ").Append(Escape(line)).Append("\\par\n");
                }
            }
        }

        protected override void Heading(string title, int level)
        {
            ReportTextFormat format = Layout.Style.GetTextFormat(TextType.Heading);
            int size = (int)(format.FontSize * 2) - 2 * (level - 1);
            body.AppendFormat("\\pard\\sb240\\sa120\\keepn\\b\\fs{0}\\cf{1} {2}\\b0\\par\n", System.Math.Max(size, 16), ColorIndex(format.Color), Escape(title));
        }

        protected override void Paragraph(ReportParagraph paragraph)
        {
            body.Append("\\pard").Append(Align(paragraph.Alignment)).Append(' ');
            foreach (ReportCellText text in paragraph.Texts)
            {
                ReportTextFormat format = Layout.Style.GetTextFormat(text.TextType);
                body.AppendFormat("{{\\fs{0}\\cf{1}{2}{3} {4}}}", (int)(format.FontSize * 2), ColorIndex(format.Color), text.IsBold || format.IsBold ? "\\b" : "", text.IsItalic ? "\\i" : "", Escape(text.Text));
            }

            body.Append("\\par\n");
        }

        protected override void Table(ReportTable table)
        {
            bool[,] covered = CoveredCells(table);
            double share = table.WidthMode == TableWidthMode.Fixed ? table.Width / 100 : 1;
            int columnWidth = (int)(TextWidthTwips * share / table.Columns);
            int padding = (int)(Layout.Style.CellSpacing * 20);
            string border = table.IsBordered && Layout.Style.ShowGrid ? "\\clbrdrt\\brdrs\\clbrdrl\\brdrs\\clbrdrb\\brdrs\\clbrdrr\\brdrs" : "";
            for (int row = 0; row < table.Rows; row++)
            {
                body.AppendFormat("\\trowd\\trgaph{0}{1}{2}", padding, table.Alignment == TableAlignment.Center ? "\\trqc" : table.Alignment == TableAlignment.Right ? "\\trqr" : "", row < table.HeaderSize && table.RepeatHeader ? "\\trhdr" : "");
                var cells = new StringBuilder();
                int right = 0;
                for (int column = 0; column < table.Columns; column++)
                {
                    right += columnWidth;
                    ReportCell cell = table.GetFormat(row, column);
                    if (covered[row, column])
                    {
                        continue;
                    }

                    int span = cell == null ? 0 : System.Math.Min(cell.ColumnSpan, table.Columns - column - 1);
                    right += span * columnWidth;
                    column += span;
                    ReportCellFormat format = ResolveCell(cell);
                    body.AppendFormat("{0}\\clcbpat{1}\\cellx{2}", border, ColorIndex(format.BackColor), right);
                    cells.AppendFormat("\\pard\\intbl{0} {{\\cf{1}{2} {3}}}\\cell ", Align(cell == null || !cell.Alignment.HasValue ? CellStyle.Left : cell.Alignment.Value), ColorIndex(format.TextColor),
                        format.Style == CellStyle.Bold ? "\\b" : format.Style == CellStyle.Italic ? "\\i" : "", Escape(CellText(table, row, column - span)));
                }

                body.Append('\n').Append(cells).Append("\\row\n");
            }

            body.Append("\\pard\\par\n");
        }

        protected override void Image(ReportImage image)
        {
            if (image.Image == null)
            {
                return;
            }

            int width = (int)(TextWidthTwips * image.Scale);
            int height = (int)((long)width * image.Image.Height / System.Math.Max(1, image.Image.Width));
            body.AppendFormat("\\pard\\qc{{\\pict\\pngblip\\picw{0}\\pich{1}\\picwgoal{2}\\pichgoal{3}\n", image.Image.Width, image.Image.Height, width, height);
            foreach (byte b in Encode(image.Image, ImageFormat.Png))
            {
                body.Append(b.ToString("x2"));
            }

            body.Append("}\\par\n");
            if (image.Caption.Length > 0)
            {
                body.Append("\\pard\\qc ").Append(Escape(image.Caption)).Append("\\par\n");
            }
        }

        protected override void PageBreak()
        {
            body.Append("\\page\n");
        }

        protected override void Spacer(int height)
        {
            body.AppendFormat("\\pard\\sl-{0}\\slmult0\\par\n", height * 20);
        }

        protected override void End(Stream stream)
        {
            var document = new StringBuilder("{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fswiss Arial;}}{\\colortbl;");
            foreach (Color color in colors)
            {
                document.AppendFormat("\\red{0}\\green{1}\\blue{2};", color.R, color.G, color.B);
            }

            int margin = (int)(Layout.Margin * 56.7) + 567;
            document.AppendFormat("}}\\paperw11906\\paperh16838\\margl{0}\\margr{0}\\margt{0}\\margb{0}\\fs{1}\n", margin, (int)(Layout.Style.GetTextFormat(TextType.Normal).FontSize * 2));
            document.Append(body).Append('}');
            byte[] bytes = Encoding.ASCII.GetBytes(document.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        private void WriteHeaderFooter(ReportHeaderFooter places, string group)
        {
            if (places.IsEmpty)
            {
                return;
            }

            body.AppendFormat("{{\\{0}\\pard\\tqc\\tx{1}\\tqr\\tx{2} ", group, TextWidthTwips / 2, TextWidthTwips);
            var parts = new[] { places.Left, places.Center, places.Right };
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0)
                {
                    body.Append("\\tab ");
                }

                if (parts[i] == null)
                {
                    continue;
                }

                body.Append(parts[i].Field == HeaderField.PageNumber ? "\\chpgn " : parts[i].Field == HeaderField.PageCount ? "{\\field{\\*\\fldinst NUMPAGES}}" : Escape(parts[i].GetText(0, 0)));
            }

            body.Append("\\par}\n");
        }

        private int ColorIndex(Color color)
        {
            Color plain = Color.FromArgb(color.R, color.G, color.B);
            int index = colors.IndexOf(plain);
            if (index < 0)
            {
                colors.Add(plain);
                index = colors.Count - 1;
            }

            return index + 1;
        }

        private static string Align(CellStyle alignment)
        {
            return alignment == CellStyle.Center ? "\\qc" : alignment == CellStyle.Right ? "\\qr" : "\\ql";
        }

        private static string Escape(string text)
        {
            var escaped = new StringBuilder();
            foreach (char c in text ?? "")
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    escaped.Append('\\').Append(c);
                }
                else if (c == '\n')
                {
                    escaped.Append("\\line ");
                }
                else if (c > 127)
                {
                    escaped.Append("\\u").Append(((int)(short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                }
                else
                {
                    escaped.Append(c);
                }
            }

            return escaped.ToString();
        }
    }
}
