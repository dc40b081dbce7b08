using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using S4.Report.ReportModel;

namespace S4.Report
{
    /// <summary>
    /// Writes a report as a PDF document on A4 pages with the standard Helvetica fonts; text
    /// wraps at the column width, tables run over pages row by row, images are embedded as JPEG.
    /// </summary>
    internal class PdfReportRenderer : ReportRenderer
    {
        private const double PageWidth = 595, PageHeight = 842;
        private readonly List<StringBuilder> pages = new List<StringBuilder>();
        private readonly List<Tuple<byte[], int, int>> images = new List<Tuple<byte[], int, int>>();
        private double margin, left, right, y;
        private int columnStartPage, leftEndPage;
        private double columnStartY, leftEndY, blockLeft, blockRight;

        protected override void Begin(TitlePage titlePage)
        {
            margin = 28 + Layout.Margin * 72 / 25.4;
            left = margin;
            right = PageWidth - margin;
            NewPage();
            if (titlePage != null && titlePage.Title.Length > 0)
            {
                y -= 200;
                WriteLines(titlePage.Title, 24, "F2", Color.Black, CellStyle.Center);
                foreach (string line in titlePage.Lines)
                {
                    WriteLines(line, 12, "F1", Color.Black, CellStyle.Center);
                }

                if (titlePage.Logo != null && titlePage.Logo.Width > 1)
                {
                    Image(new ReportImage(titlePage.Logo, "", Math.Min(1f, titlePage.LogoScale)));
                }

                NewPage();
            }
        }

        protected override void Heading(string title, int level)
        {
            ReportTextFormat format = Layout.Style.GetTextFormat(TextType.Heading);
            double size = Math.Max(format.FontSize - 2 * (level - 1), 8);
            Ensure(size * 3);
            y -= size * 0.6;
            WriteLines(title, size, "F2", format.Color, CellStyle.Left);
            y -= size * 0.3;
        }

        protected override void Paragraph(ReportParagraph paragraph)
        {
            if (paragraph.Texts.Count == 0)
            {
                return;
            }

            ReportCellText first = paragraph.Texts[0];
            ReportTextFormat format = Layout.Style.GetTextFormat(first.TextType);
            string font = paragraph.Texts.Any(t => t.IsBold) || format.IsBold ? "F2" : first.IsItalic ? "F3" : "F1";
            WriteLines(string.Concat(paragraph.Texts.Select(t => t.Text)), format.FontSize, font, format.Color, paragraph.Alignment);
            y -= format.FontSize * 0.5;
        }

        protected override void Table(ReportTable table)
        {
            bool[,] covered = CoveredCells(table);
            double size = Layout.Style.GetTextFormat(TextType.Normal).FontSize;
            double pad = Math.Max(1, Layout.Style.CellSpacing);
            double width = (right - left) * (table.WidthMode == TableWidthMode.Fixed ? Math.Min(1, table.Width / 100) : 1);
            double x0 = table.Alignment == TableAlignment.Center ? left + (right - left - width) / 2 : table.Alignment == TableAlignment.Right ? right - width : left;
            double columnWidth = width / table.Columns;
            bool grid = table.IsBordered && Layout.Style.ShowGrid;
            for (int row = 0; row < table.Rows; row++)
            {
                var cells = new List<Tuple<double, double, List<string>, ReportCellFormat, CellStyle>>();
                for (int column = 0; column < table.Columns; column++)
                {
                    if (covered[row, column])
                    {
                        continue;
                    }

                    ReportCell cell = table.GetFormat(row, column);
                    int span = cell == null ? 0 : Math.Min(cell.ColumnSpan, table.Columns - column - 1);
                    double cellWidth = columnWidth * (span + 1);
                    ReportCellFormat format = ResolveCell(cell);
                    cells.Add(Tuple.Create(x0 + column * columnWidth, cellWidth, Wrap(CellText(table, row, column), size, cellWidth - 2 * pad), format,
                        cell == null || !cell.Alignment.HasValue ? CellStyle.Left : cell.Alignment.Value));
                }

                double height = cells.Select(c => c.Item3.Count).DefaultIfEmpty(1).Max() * size * 1.2 + 2 * pad;
                Ensure(height);
                foreach (var cell in cells)
                {
                    StringBuilder page = pages[pages.Count - 1];
                    page.AppendFormat(CultureInfo.InvariantCulture, "{0} rg {1:0.##} {2:0.##} {3:0.##} {4:0.##} re f\n", Rgb(cell.Item4.BackColor), cell.Item1, y - height, cell.Item2, height);
                    if (grid)
                    {
                        page.AppendFormat(CultureInfo.InvariantCulture, "0.5 w 0.5 0.5 0.5 RG {0:0.##} {1:0.##} {2:0.##} {3:0.##} re S\n", cell.Item1, y - height, cell.Item2, height);
                    }

                    string font = cell.Item4.Style == CellStyle.Bold ? "F2" : cell.Item4.Style == CellStyle.Italic ? "F3" : "F1";
                    double lineY = y - pad - size;
                    foreach (string line in cell.Item3)
                    {
                        Text(Place(cell.Item1 + pad, cell.Item2 - 2 * pad, line, size, cell.Item5), lineY, line, size, font, cell.Item4.TextColor);
                        lineY -= size * 1.2;
                    }
                }

                y -= height;
            }

            y -= size;
        }

        protected override void Image(ReportImage image)
        {
            if (image.Image == null)
            {
                return;
            }

            double width = (right - left) * Math.Min(1, image.Scale);
            double height = width * image.Image.Height / Math.Max(1, image.Image.Width);
            if (height > PageHeight - 2 * margin - 40)
            {
                width *= (PageHeight - 2 * margin - 40) / height;
                height = PageHeight - 2 * margin - 40;
            }

            Ensure(height);
            images.Add(Tuple.Create(Encode(image.Image, ImageFormat.Jpeg), image.Image.Width, image.Image.Height));
            pages[pages.Count - 1].AppendFormat(CultureInfo.InvariantCulture, "q {0:0.##} 0 0 {1:0.##} {2:0.##} {3:0.##} cm /Im{4} Do Q\n", width, height, left + (right - left - width) / 2, y - height, images.Count);
            y -= height + 4;
            if (image.Caption.Length > 0)
            {
                WriteLines(image.Caption, Layout.Style.GetTextFormat(TextType.Caption).FontSize, "F1", Color.Black, CellStyle.Center);
            }
        }

        protected override void PageBreak()
        {
            if (pages[pages.Count - 1].Length > 0)
            {
                NewPage();
            }
        }

        protected override void Spacer(int height)
        {
            y -= height;
        }

        protected override void BeginColumns(double ratio)
        {
            columnStartPage = pages.Count;
            columnStartY = y;
            blockLeft = left;
            blockRight = right;
            right = left + (right - left) * ratio;
        }

        protected override void NextColumn()
        {
            leftEndPage = pages.Count;
            leftEndY = y;
            if (leftEndPage == columnStartPage)
            {
                y = columnStartY;
            }

            left = right + 10;
            right = blockRight;
        }

        protected override void EndColumns()
        {
            if (pages.Count == leftEndPage)
            {
                y = Math.Min(y, leftEndY);
            }

            left = blockLeft;
            right = blockRight;
        }

        protected override void End(Stream stream)
        {
            var offsets = new List<long>();
            var output = new MemoryStream();
            Action<string> write = text => { byte[] bytes = Latin1(text); output.Write(bytes, 0, bytes.Length); };
            Action<int, string, byte[]> obj = (id, dictionary, data) =>
            {
                while (offsets.Count < id)
                {
                    offsets.Add(0);
                }

                offsets[id - 1] = output.Position;
                write(id + " 0 obj\n" + dictionary);
                if (data != null)
                {
                    write("\nstream\n");
                    output.Write(data, 0, data.Length);
                    write("\nendstream");
                }

                write("\nendobj\n");
            };
            write("%PDF-1.4\n");
            int firstImage = 6, firstPage = firstImage + images.Count;
            string kids = string.Join(" ", Enumerable.Range(0, pages.Count).Select(i => (firstPage + 2 * i) + " 0 R"));
            obj(1, "<< /Type /Catalog /Pages 2 0 R >>", null);
            obj(2, "<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>", null);
            obj(3, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>", null);
            obj(4, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>", null);
            obj(5, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Oblique /Encoding /WinAnsiEncoding >>", null);
            for (int i = 0; i < images.Count; i++)
            {
                obj(firstImage + i, string.Format("<< /Type /XObject /Subtype /Image /Width {0} /Height {1} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length {2} >>", images[i].Item2, images[i].Item3, images[i].Item1.Length), images[i].Item1);
            }

            string xobjects = string.Join(" ", Enumerable.Range(0, images.Count).Select(i => "/Im" + (i + 1) + " " + (firstImage + i) + " 0 R"));
            for (int i = 0; i < pages.Count; i++)
            {
                var content = new StringBuilder(pages[i].ToString());
                AppendPlaces(content, Layout.Style.Header, PageHeight - margin + 12, i + 1);
                AppendPlaces(content, Layout.Style.Footer, margin - 18, i + 1);
                byte[] data = Latin1(content.ToString());
                obj(firstPage + 2 * i, string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Contents {2} 0 R /Resources << /Font << /F1 3 0 R /F2 4 0 R /F3 5 0 R >> /XObject << {3} >> >> >>", PageWidth, PageHeight, firstPage + 2 * i + 1, xobjects), null);
                obj(firstPage + 2 * i + 1, "<< /Length " + data.Length + " >>", data);
            }

            long xref = output.Position;
            var table = new StringBuilder("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets)
            {
                table.Append(offset.ToString("0000000000")).Append(" 00000 n \n");
            }

            table.Append("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            write(table.ToString());
            output.WriteTo(stream);
        }

        private void AppendPlaces(StringBuilder content, ReportHeaderFooter places, double baseline, int page)
        {
            double size = Layout.Style.GetTextFormat(TextType.Caption).FontSize;
            var parts = new[] { places.Left, places.Center, places.Right };
            var alignments = new[] { CellStyle.Left, CellStyle.Center, CellStyle.Right };
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    string text = parts[i].GetText(page, pages.Count);
                    content.Append(TextOp(Place(margin, PageWidth - 2 * margin, text, size, alignments[i]), baseline, text, size, "F1", Color.Black));
                }
            }
        }

        private void NewPage()
        {
            pages.Add(new StringBuilder());
            y = PageHeight - margin - 10;
        }

        private void Ensure(double height)
        {
            if (y - height < margin + 10 && pages[pages.Count - 1].Length > 0)
            {
                NewPage();
            }
        }

        private void WriteLines(string text, double size, string font, Color color, CellStyle alignment)
        {
            foreach (string line in Wrap(text, size, right - left))
            {
                Ensure(size * 1.3);
                y -= size * 1.2;
                Text(Place(left, right - left, line, size, alignment), y, line, size, font, color);
            }
        }

        private void Text(double x, double baseline, string text, double size, string font, Color color)
        {
            pages[pages.Count - 1].Append(TextOp(x, baseline, text, size, font, color));
        }

        private static string TextOp(double x, double baseline, string text, double size, string font, Color color)
        {
            string escaped = (text ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            return string.Format(CultureInfo.InvariantCulture, "BT {0} rg /{1} {2:0.##} Tf {3:0.##} {4:0.##} Td ({5}) Tj ET\n", Rgb(color), font, size, x, baseline, escaped);
        }

        private static double Place(double x, double width, string text, double size, CellStyle alignment)
        {
            double textWidth = Measure(text, size);
            return alignment == CellStyle.Center ? x + (width - textWidth) / 2 : alignment == CellStyle.Right ? x + width - textWidth : x;
        }

        /// <summary>
        /// Helvetica's average advance is about half the font size.
        /// </summary>
        private static double Measure(string text, double size)
        {
            return (text ?? "").Length * size * 0.52;
        }

        private static List<string> Wrap(string text, double size, double width)
        {
            var lines = new List<string>();
            foreach (string paragraph in (text ?? "").Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && Measure(candidate, size) > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }

                lines.Add(line);
            }

            return lines;
        }

        private static string Rgb(Color color)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###}", color.R / 255.0, color.G / 255.0, color.B / 255.0);
        }

        private static byte[] Latin1(string text)
        {
            return text.Select(c => c < 256 ? (byte)c : (byte)'?').ToArray();
        }
    }
}
