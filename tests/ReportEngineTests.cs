using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using S4.Report;
using S4.Report.ReportModel;
using Xunit;

namespace Tests
{
    public class ReportEngineTests
    {
        private class Section : ReportContentBase
        {
            private readonly string tag;
            private readonly ReportItem[] items;

            public Section(string tag, params ReportItem[] items)
            {
                this.tag = tag;
                this.items = items;
            }

            protected override ICollection<ReportItem> ReportContent() { return items; }

            protected override IEnumerable<string> Tags() { return new[] { tag }; }
        }

        private static Section Project(string receiverValue)
        {
            var table = new ReportTable(2, 2);
            table.SetContent(0, 0, new ReportCellText("Label"));
            table.SetFormat(0, 0, new ReportCell(CellType.Header) { ColumnSpan = 1 });
            table.SetContent(1, 0, new ReportCellText("Receiver 1"));
            table.SetContent(1, 1, new ReportCellText(receiverValue));
            table.RepeatHeader = true;
            var receivers = new Section("Receiver", new ReportHeading("Receivers", new ReportItem[] { table }));
            var zones = new Section("AudienceZones", new ReportHeading("Zone A", new ReportItem[0]));
            return new Section("project", new ReportContentItem(receivers), new ReportPageBreak(), new ReportContentItem(zones),
                new ReportImage(new Bitmap(20, 10), "side"));
        }

        private static byte[] Write(ReportFormat format, params string[] excluded)
        {
            string file = Path.Combine(Path.GetTempPath(), "report-test" + new ReportFormatInfo(format).Extension);
            new ReportWriter().Create(file, new ReportFormatInfo(format), excluded, Project("1.50 m"), ReportLayout.CreateDefault(), new TitlePage(new Bitmap(1, 1), 1f, "title", new List<string>()));
            return File.ReadAllBytes(file);
        }

        [Fact]
        public void EachFormatHoldsTheSectionsAndLeavesOutExcludedOnes()
        {
            string html = System.Text.Encoding.UTF8.GetString(Write(ReportFormat.Html, "AudienceZones"));
            Assert.Contains("colspan=\"2\"", html);
            Assert.Contains("1.50 m", html);
            Assert.DoesNotContain("Zone A", html);
            Assert.Contains("data:image/png", html);

            string rtf = System.Text.Encoding.ASCII.GetString(Write(ReportFormat.Rtf));
            Assert.StartsWith("{\\rtf1", rtf);
            Assert.Contains("Zone A", rtf);
            Assert.Contains("\\page", rtf);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(rtf, "trhdr").Cast<System.Text.RegularExpressions.Match>()); // only the header row repeats

            string pdf = System.Text.Encoding.ASCII.GetString(Write(ReportFormat.Pdf, "Receiver"));
            Assert.StartsWith("%PDF-1.4", pdf);
            Assert.Contains("(Zone A) Tj", pdf);
            Assert.DoesNotContain("1.50 m", pdf);
            Assert.Contains("/Count 2", pdf); // title page, then one: the break after the left-out section starts no empty page

            using (var zip = new ZipArchive(new MemoryStream(Write(ReportFormat.Docx))))
            {
                string document = new StreamReader(zip.GetEntry("word/document.xml").Open()).ReadToEnd();
                Assert.Contains("1.50 m", document);
                Assert.Contains("<w:gridSpan w:val=\"2\"/>", document);
                Assert.Single(zip.Entries, e => e.FullName.StartsWith("word/media/"));
            }
        }

        [Fact]
        public void UnwritableFileFailsAndTableRejectsEmptySize()
        {
            Assert.ThrowsAny<IOException>(() => new ReportWriter().Create(Path.Combine(Path.GetTempPath(), "no-such-dir-xyz", "r.pdf"), new ReportFormatInfo(ReportFormat.Pdf), null, Project("x"), null, null));
            Assert.Throws<System.ArgumentOutOfRangeException>(() => new ReportTable(0, 2));
        }
    }
}
