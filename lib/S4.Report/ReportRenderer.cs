using System.Collections.Generic;
using System.Drawing;
using System.IO;
using S4.Report.ReportModel;

namespace S4.Report
{
    /// <summary>
    /// Walks a report's items in order and hands each to the document writer of one format.
    /// Sections whose tags are excluded are left out with all they hold.
    /// </summary>
    internal abstract class ReportRenderer
    {
        private ICollection<string> excludedSections;

        protected ReportLayout Layout { get; private set; }

        public void Write(Stream stream, ReportContentBase content, ICollection<string> excluded, ReportLayout layout, TitlePage titlePage)
        {
            Layout = layout ?? ReportLayout.CreateDefault();
            excludedSections = excluded;
            Begin(titlePage);
            Walk(new[] { new ReportContentItem(content) }, 1);
            End(stream);
        }

        protected abstract void Begin(TitlePage titlePage);

        protected abstract void Heading(string title, int level);

        protected abstract void Paragraph(ReportParagraph paragraph);

        protected abstract void Table(ReportTable table);

        protected abstract void Image(ReportImage image);

        protected abstract void PageBreak();

        protected abstract void Spacer(int height);

        protected abstract void End(Stream stream);

        /// <summary>
        /// Formats that cannot set columns side by side write the right column below the left.
        /// </summary>
        protected virtual void BeginColumns(double ratio)
        {
        }

        protected virtual void NextColumn()
        {
        }

        protected virtual void EndColumns()
        {
        }

        private void Walk(IEnumerable<ReportItem> items, int level)
        {
            foreach (ReportItem item in items)
            {
                var contentItem = item as ReportContentItem;
                var heading = item as ReportHeading;
                var block = item as ReportImageBlock;
                if (contentItem != null)
                {
                    if (contentItem.Content != null && !contentItem.Content.IsExcluded(excludedSections))
                    {
                        Walk(contentItem.Content.GetItems(), level);
                    }
                }
                else if (heading != null)
                {
                    if (!string.IsNullOrEmpty(heading.Title))
                    {
                        Heading(heading.Title, level);
                    }

                    Walk(heading.Children, level + 1);
                }
                else if (block != null)
                {
                    BeginColumns(block.Ratio);
                    Walk(block.LeftColumn.Items, level);
                    NextColumn();
                    Walk(block.RightColumn.Items, level);
                    EndColumns();
                }
                else if (item is ReportParagraph)
                {
                    Paragraph((ReportParagraph)item);
                }
                else if (item is ReportTable)
                {
                    Table((ReportTable)item);
                }
                else if (item is ReportImage)
                {
                    Image((ReportImage)item);
                }
                else if (item is ReportPageBreak)
                {
                    PageBreak();
                }
                else if (item is ReportSpacer)
                {
                    Spacer(((ReportSpacer)item).Height);
                }
            }
        }

        /// <summary>
        /// The cell's own colours and style, else those of its kind in the layout.
        /// </summary>
        protected ReportCellFormat ResolveCell(ReportCell cell)
        {
            ReportCellFormat kind = Layout.Style.GetCellFormat(cell == null ? CellType.Text : cell.Type);
            if (cell == null)
            {
                return kind;
            }

            return new ReportCellFormat(cell.BackColor ?? kind.BackColor, cell.TextColor ?? kind.TextColor, cell.Style ?? kind.Style);
        }

        protected static string CellText(ReportTable table, int row, int column)
        {
            ReportCellText content = table.GetContent(row, column);
            return content == null ? "" : content.Text;
        }

        /// <summary>
        /// Marks the cells that a span of another cell covers; a span counts the cells joined
        /// beyond the first.
        /// </summary>
        protected static bool[,] CoveredCells(ReportTable table)
        {
            var covered = new bool[table.Rows, table.Columns];
            for (int row = 0; row < table.Rows; row++)
            {
                for (int column = 0; column < table.Columns; column++)
                {
                    ReportCell cell = table.GetFormat(row, column);
                    if (cell == null || covered[row, column])
                    {
                        continue;
                    }

                    for (int r = row; r <= row + cell.RowSpan && r < table.Rows; r++)
                    {
                        for (int c = column; c <= column + cell.ColumnSpan && c < table.Columns; c++)
                        {
                            covered[r, c] = r != row || c != column;
                        }
                    }
                }
            }

            return covered;
        }

        protected static byte[] Encode(Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (var stream = new MemoryStream())
            {
                using (var copy = new Bitmap(image))
                {
                    copy.Save(stream, format);
                }

                return stream.ToArray();
            }
        }
    }
}
