using System.Collections.Generic;
using System.IO;

namespace S4.Report
{
    /// <summary>
    /// Writes a report's sections into a file of one of its formats, leaving out the sections
    /// whose tags are listed as excluded.
    /// </summary>
    public class ReportWriter
    {
        public IEnumerable<ReportFormatInfo> Formats
        {
            get
            {
                yield return new ReportFormatInfo(ReportFormat.Pdf);
                yield return new ReportFormatInfo(ReportFormat.Rtf);
                yield return new ReportFormatInfo(ReportFormat.Html);
                yield return new ReportFormatInfo(ReportFormat.Docx);
            }
        }

        public void Create(string fileName, ReportFormatInfo format, ICollection<string> excludedSections, ReportContentBase content, ReportLayout layout, TitlePage titlePage)
        {
            Geometry.ArgumentGuard.ThrowIfNullNamed(content, "content");
            ReportRenderer renderer;
            switch (format == null ? ReportFormat.Pdf : format.Format)
            {
                case ReportFormat.Rtf:
                    renderer = new RtfReportRenderer();
                    break;
                case ReportFormat.Html:
                    renderer = new HtmlReportRenderer();
                    break;
                case ReportFormat.Docx:
                    renderer = new DocxReportRenderer();
                    break;
                default:
                    renderer = new PdfReportRenderer();
                    break;
            }

            // The document is built in memory first, so a failing section leaves no half-written file.
            using (var buffer = new MemoryStream())
            {
                renderer.Write(buffer, content, excludedSections, layout, titlePage);
                File.WriteAllBytes(fileName, buffer.ToArray());
            }
        }
    }
}
