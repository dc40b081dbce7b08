using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Text;
using S4.Report.ReportModel;

namespace S4.Report
{
    /// <summary>
    /// Writes a report as a Word (Office Open XML) document: headings, paragraphs, tables with
    /// their shading and spans, page breaks and embedded PNG images.
    /// </summary>
    internal class DocxReportRenderer : ReportRenderer
    {
        private const long TextWidthEmu = 6120000;
        private readonly StringBuilder body = new StringBuilder();
        private readonly StringBuilder relations = new StringBuilder();
        private ZipArchive archive;
        private MemoryStream package;
        private int imageCount;

        protected override void Begin(TitlePage titlePage)
        {
            package = new MemoryStream();
            archive = new ZipArchive(package, ZipArchiveMode.Create, true);
            if (titlePage != null && titlePage.Title.Length > 0)
            {
                Heading(titlePage.Title, 1);
                foreach (string line in titlePage.Lines)
                {
                    Run(line, Layout.Style.GetTextFormat(TextType.Normal), false, false, "left");
                }
            }
        }

        protected override void Heading(string title, int level)
        {
            ReportTextFormat format = Layout.Style.GetTextFormat(TextType.Heading);
            var size = new ReportTextFormat(System.Math.Max(format.FontSize - 2 * (level - 1), 8), true, format.Color);
            Run(title, size, true, false, "left");
        }

        protected override void Paragraph(ReportParagraph paragraph)
        {
            body.Append("<w:p><w:pPr><w:jc w:val=\"").Append(Align(paragraph.Alignment)).Append("\"/></w:pPr>");
            foreach (ReportCellText text in paragraph.Texts)
            {
                ReportTextFormat format = Layout.Style.GetTextFormat(text.TextType);
                body.Append(RunXml(text.Text, format.FontSize, text.IsBold || format.IsBold, text.IsItalic, format.Color));
            }

            body.Append("</w:p>");
        }

        protected override void Table(ReportTable table)
        {
            bool[,] covered = CoveredCells(table);
            string border = table.IsBordered && Layout.Style.ShowGrid ? "single" : "nil";
            body.Append("<w:tbl><w:tblPr>");
            if (table.WidthMode == TableWidthMode.Fixed)
            {
                body.AppendFormat(CultureInfo.InvariantCulture, "<w:tblW w:w=\"{0}\" w:type=\"pct\"/>", (int)(table.Width * 50));
            }

            body.AppendFormat("<w:jc w:val=\"{0}\"/><w:tblBorders>", table.Alignment == TableAlignment.Center ? "center" : table.Alignment == TableAlignment.Right ? "right" : "left");
            foreach (string side in new[] { "top", "left", "bottom", "right", "insideH", "insideV" })
            {
                body.AppendFormat("<w:{0} w:val=\"{1}\" w:sz=\"4\"/>", side, border);
            }

            body.Append("</w:tblBorders></w:tblPr>");
            for (int row = 0; row < table.Rows; row++)
            {
                body.Append("<w:tr>").Append(row < table.HeaderSize && table.RepeatHeader ? "<w:trPr><w:tblHeader/></w:trPr>" : "");
                for (int column = 0; column < table.Columns; column++)
                {
                    if (covered[row, column])
                    {
                        continue;
                    }

                    ReportCell cell = table.GetFormat(row, column);
                    ReportCellFormat format = ResolveCell(cell);
                    int span = cell == null ? 0 : System.Math.Min(cell.ColumnSpan, table.Columns - column - 1);
                    body.AppendFormat("<w:tc><w:tcPr><w:gridSpan w:val=\"{0}\"/><w:shd w:val=\"clear\" w:fill=\"{1}\"/></w:tcPr><w:p><w:pPr><w:jc w:val=\"{2}\"/></w:pPr>", span + 1, Hex(format.BackColor),
                        Align(cell == null || !cell.Alignment.HasValue ? CellStyle.Left : cell.Alignment.Value));
                    body.Append(RunXml(CellText(table, row, column), Layout.Style.GetTextFormat(TextType.Normal).FontSize, format.Style == CellStyle.Bold, format.Style == CellStyle.Italic, format.TextColor));
                    body.Append("</w:p></w:tc>");
                    column += span;
                }

                body.Append("</w:tr>");
            }

            body.Append("</w:tbl><w:p/>");
        }

        protected override void Image(ReportImage image)
        {
            if (image.Image == null)
            {
                return;
            }

            imageCount++;
            string name = "image" + imageCount + ".png";
            using (Stream entry = archive.CreateEntry("word/media/" + name).Open())
            {
                byte[] png = Encode(image.Image, System.Drawing.Imaging.ImageFormat.Png);
                entry.Write(png, 0, png.Length);
            }

            relations.AppendFormat("<Relationship Id=\"rImg{0}\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image\" Target=\"media/{1}\"/>", imageCount, name);
            long cx = (long)(TextWidthEmu * image.Scale);
            long cy = cx * image.Image.Height / System.Math.Max(1, image.Image.Width);
            body.AppendFormat("<w:p><w:pPr><w:jc w:val=\"center\"/></w:pPr><w:r><w:drawing><wp:inline><wp:extent cx=\"{0}\" cy=\"{1}\"/><wp:docPr id=\"{2}\" name=\"{3}\"/>"
                + "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic><pic:nvPicPr><pic:cNvPr id=\"{2}\" name=\"{3}\"/><pic:cNvPicPr/></pic:nvPicPr>"
                + "<pic:blipFill><a:blip r:embed=\"rImg{2}\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill><pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"{0}\" cy=\"{1}\"/></a:xfrm><a:prstGeom prst=\"rect\"/></pic:spPr></pic:pic>"
                + "</a:graphicData></a:graphic></wp:inline></w:drawing></w:r></w:p>", cx, cy, imageCount, name);
            if (image.Caption.Length > 0)
            {
                Run(image.Caption, Layout.Style.GetTextFormat(TextType.Caption), false, false, "center");
            }
        }

        protected override void PageBreak()
        {
            body.Append("<w:p><w:r><w:br w:type=\"page\"/></w:r></w:p>");
        }

        protected override void Spacer(int height)
        {
            body.AppendFormat("<w:p><w:pPr><w:spacing w:before=\"{0}\" w:after=\"0\"/></w:pPr></w:p>", height * 20);
        }

        protected override void End(Stream stream)
        {
            int margin = (int)(Layout.Margin * 56.7) + 567;
            Add("[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Default Extension=\"png\" ContentType=\"image/png\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
            Add("_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
            Add("word/_rels/document.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" + relations + "</Relationships>");
            Add("word/document.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><w:body>"
                + body + string.Format("<w:sectPr><w:pgSz w:w=\"11906\" w:h=\"16838\"/><w:pgMar w:top=\"{0}\" w:right=\"{0}\" w:bottom=\"{0}\" w:left=\"{0}\"/></w:sectPr></w:body></w:document>", margin));
            archive.Dispose();
            package.WriteTo(stream);
        }

        private void Run(string text, ReportTextFormat format, bool bold, bool italic, string alignment)
        {
            body.Append("<w:p><w:pPr><w:jc w:val=\"").Append(alignment).Append("\"/></w:pPr>").Append(RunXml(text, format.FontSize, bold || format.IsBold, italic, format.Color)).Append("</w:p>");
        }

        private static string RunXml(string text, double size, bool bold, bool italic, Color color)
        {
            return string.Format("<w:r><w:rPr>{0}{1}<w:color w:val=\"{2}\"/><w:sz w:val=\"{3}\"/></w:rPr><w:t xml:space=\"preserve\">{4}</w:t></w:r>",
                bold ? "<w:b/>" : "", italic ? "<w:i/>" : "", Hex(color), (int)(size * 2), SecurityElement.Escape(text ?? ""));
        }

        private void Add(string name, string xml)
        {
            using (var writer = new StreamWriter(archive.CreateEntry(name).Open(), new UTF8Encoding(false)))
            {
                writer.Write(xml);
            }
        }

        private static string Align(CellStyle alignment)
        {
            return alignment == CellStyle.Center ? "center" : alignment == CellStyle.Right ? "right" : "left";
        }

        private static string Hex(Color color)
        {
            return color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }
    }
}
