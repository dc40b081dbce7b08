/*
 * Converts what an external source supplies through its report provider into report items, keeping
 * the provider's Position order across five separate lists: headings, images, multi-column blocks,
 * paragraphs and tables. Each list is sorted by Position and walked with its own enumerator. A
 * counter steps through positions, and at each step DumpPending emits, from each list in turn,
 * every pending element up to that position. Overloaded Dump methods each convert one element, and
 * each column of a multi-column block repeats the same merge over three lists. A missing provider
 * yields an empty list.
 */
namespace Licensing
{
    using BRASATRA.SoundSources.DllInterfaceTypes;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using S4.Report;

    internal class ProviderReportContent : ReportContentBase
    {
        private readonly ExternalSourceAdapter externalSource;

        public ProviderReportContent(ExternalSourceAdapter source)
        {
            externalSource = source;
        }

        protected override ICollection<ReportItem> ReportContent()
        {
            IReportProviderV2 reportProviderV = externalSource.ReportProvider;

            ICollection<ReportItem> reportContent = new List<ReportItem>();
            if (reportProviderV != null)
            {
                // OrderBy is stable, so elements of one list that share a position keep the
                // provider's order.
                var headingsQueue = reportProviderV.Headings.OrderBy(h => h.Position).GetEnumerator();
                var imagesQueue = reportProviderV.Images.OrderBy(i => i.Position).GetEnumerator();
                var multiColumnQueue = reportProviderV.MultiColumn.OrderBy(c => c.Position).GetEnumerator();
                var paragraphsQueue = reportProviderV.Paragraphs.OrderBy(p => p.Position).GetEnumerator();
                var tablesQueue = reportProviderV.Tables.OrderBy(t => t.Position).GetEnumerator();

                // Each flag stays true while its enumerator sits on an element not yet emitted.
                // DumpPending relies on Current being valid whenever it is called.
                bool isHeadingPending = headingsQueue.MoveNext();
                bool isImagePending = imagesQueue.MoveNext();
                bool isMulticolumnPending = multiColumnQueue.MoveNext();
                bool isParagraphPending = paragraphsQueue.MoveNext();
                bool isTablePending = tablesQueue.MoveNext();

                int index = 0;
                // Worked example: headings at 0 and 2, a paragraph at 1, a table at 1. Index 0
                // emits the first heading; index 1 emits the paragraph, then the table; index 2
                // emits the second heading, after which all flags are false. Elements with equal
                // positions in different lists come out in the fixed order heading, image,
                // multi-column, paragraph, table.
                while (isHeadingPending || isImagePending || isMulticolumnPending || isParagraphPending || isTablePending)
                {
                    if (isHeadingPending)
                    {
                        // Dump here binds to the overload whose first parameter matches the list's
                        // element type.
                        isHeadingPending = this.DumpPending(headingsQueue, h => h.Position, Dump, index, reportContent);
                    }
                    if (isImagePending)
                    {
                        isImagePending = this.DumpPending(imagesQueue, i => i.Position, Dump, index, reportContent);
                    }
                    if (isMulticolumnPending)
                    {
                        isMulticolumnPending = this.DumpPending(multiColumnQueue, c => c.Position, Dump, index, reportContent);
                    }
                    if (isParagraphPending)
                    {
                        isParagraphPending = this.DumpPending(paragraphsQueue, p => p.Position, Dump, index, reportContent);
                    }
                    if (isTablePending)
                    {
                        isTablePending = this.DumpPending(tablesQueue, t => t.Position, Dump, index, reportContent);
                    }
                    // The loop runs once per position value up to the largest one, so gaps in
                    // positions cost empty passes. Negative positions are all emitted at index 0.
                    index++;
                }
            }

            return reportContent;
        }

        protected override IEnumerable<string> Tags()
        {
            return new List<string>();
        }

        private static void Dump(IReportTable rotulaTable, ICollection<ReportItem> reportContent)
        {
            ReportTable reportModelTable = GetReportModelTable(rotulaTable);
            reportContent.Add(reportModelTable);
        }

        private static void Dump(IReportParagraph rotulaParagraph, ICollection<ReportItem> reportContent)
        {
            reportContent.Add(new ReportParagraph(new List<ReportCellText>()
            {
                new ReportCellText(rotulaParagraph.Text)
            }));
        }

        private void Dump(IReportMulticolumn rotulaMulticolumn, ICollection<ReportItem> reportContent)
        {
            // Columns alternate between the two sides: columns 0, 2 and 4 go left and 1, 3 and 5
            // go right. A third column is therefore appended below the first on the left side.
            ReportImageBlock multicolumnContainer = new ReportImageBlock(0.5);
            int columnIndex = 0;
            foreach (IReportColumn column in rotulaMulticolumn.Columns)
            {
                if (columnIndex % 2 == 0)
                {
                    // Each column's contents are merged by position separately, into the chosen
                    // side.
                    this.Dump(multicolumnContainer.LeftColumn, column);
                }
                else
                {
                    this.Dump(multicolumnContainer.RightColumn, column);
                }
                columnIndex++;
            }
            reportContent.Add(multicolumnContainer);
        }

        /// <summary>
        /// Runs the same position merge as ReportContent, limited to images, paragraphs and tables,
        /// and adds into one column instead of the top-level list. Its parameter order is reversed
        /// compared with the other Dump overloads.
        /// </summary>
        private void Dump(ReportColumn reportContainer, IReportColumn rotulaColumn)
        {
            var imagesQueue = rotulaColumn.Images.OrderBy(i => i.Position).GetEnumerator();
            var paragraphsQueue = rotulaColumn.Paragraphs.OrderBy(p => p.Position).GetEnumerator();
            var tablesQueue = rotulaColumn.Tables.OrderBy(t => t.Position).GetEnumerator();

            bool isImagePending = imagesQueue.MoveNext();
            bool isParagraphPending = paragraphsQueue.MoveNext();
            bool isTablePending = tablesQueue.MoveNext();

            int index = 0;
            while (isImagePending || isParagraphPending || isTablePending)
            {
                if (isImagePending)
                {
                    isImagePending = this.DumpPending(imagesQueue, i => i.Position, Dump, index, reportContainer);
                }
                if (isParagraphPending)
                {
                    isParagraphPending = this.DumpPending(paragraphsQueue, p => p.Position, Dump, index, reportContainer);
                }
                if (isTablePending)
                {
                    isTablePending = this.DumpPending(tablesQueue, t => t.Position, Dump, index, reportContainer);
                }

                index++;
            }
        }

        private static void Dump(IReportTable rotulaTable, ReportColumn reportContainer)
        {
            ReportTable reportModelTable = GetReportModelTable(rotulaTable);
            reportContainer.Add(reportModelTable);
        }

        private static ReportTable GetReportModelTable(IReportTable rotulaTable)
        {
            // Provider cells form a flat row-major list: cell (row, col) sits at row * Columns +
            // col. With 3 columns, cell (1, 2) is index 5. The list must hold at least Rows *
            // Columns cells.
            ReportTable reportModelTable = new ReportTable(rotulaTable.Rows, rotulaTable.Columns);
            for (int row = 0; row < reportModelTable.Rows; row++)
            {
                for (int col = 0; col < reportModelTable.Columns; col++)
                {
                    Cell cell = rotulaTable.Cells[row * rotulaTable.Columns + col];
                    ReportCellText content = new ReportCellText(cell.Content);
                    reportModelTable.SetContent(row, col, content);
                    // Each provider cell type maps to the report cell type of the same name. Any
                    // other value throws NotImplementedException, which fails the whole table.
                    switch (cell.CellType)
                    {
                        case BRASATRA.SoundSources.DllInterfaceTypes.CellType.Body:
                            reportModelTable.SetFormat(row, col, new ReportCell(S4.Report.ReportModel.CellType.Body));
                            break;
                        case BRASATRA.SoundSources.DllInterfaceTypes.CellType.Header:
                            reportModelTable.SetFormat(row, col, new ReportCell(S4.Report.ReportModel.CellType.Header));
                            break;
                        case BRASATRA.SoundSources.DllInterfaceTypes.CellType.Section:
                            reportModelTable.SetFormat(row, col, new ReportCell(S4.Report.ReportModel.CellType.Section));
                            break;
                        case BRASATRA.SoundSources.DllInterfaceTypes.CellType.Link:
                            reportModelTable.SetFormat(row, col, new ReportCell(S4.Report.ReportModel.CellType.Link));
                            break;
                        case BRASATRA.SoundSources.DllInterfaceTypes.CellType.HeaderColumnContainer:
                            reportModelTable.SetFormat(row, col, new ReportCell(S4.Report.ReportModel.CellType.HeaderColumnContainer));
                            break;
                        default:
                            throw new NotImplementedException();
                    }
                }
            }
            return reportModelTable;
        }

        private static void Dump(IReportParagraph rotulaParagraph, ReportColumn reportContainer)
        {
            List<ReportCellText> cellContents = new List<ReportCellText>();
            cellContents.Add(new ReportCellText(rotulaParagraph.Text));
            reportContainer.Add(new ReportParagraph(cellContents));
        }

        private static void Dump(IReportImage rotulaImage, ReportColumn reportContainer)
        {
            ReportImage reportModelImage = new ReportImage(rotulaImage.Image.Image, rotulaImage.Description);
            reportContainer.Add(reportModelImage);
        }

        /// <summary>
        /// Emits the current element, and each one after it, while its position is at most
        /// currentIndex. Returns true when it stops at an element with a later position, which
        /// stays Current for the next call. Returns false when the enumerator is exhausted. Must
        /// only be called after MoveNext has returned true.
        /// </summary>
        private bool DumpPending<T>(System.Collections.Generic.IEnumerator<T> queue, Func<T, int> posSelector, System.Action<T, ReportColumn> innerDump, int currentIndex, ReportColumn reportContainer)
        {
            do
            {
                T element = queue.Current;
                if (posSelector(element) > currentIndex)
                {
                    return true;
                }

                innerDump(element, reportContainer);
            } while (queue.MoveNext());

            return false;
        }

        private static void Dump(IReportImage rotulaImage, ICollection<ReportItem> reportContent)
        {
            ReportImage reportModelImage = new ReportImage(rotulaImage.Image.Image, rotulaImage.Description);
            reportContent.Add(reportModelImage);
        }

        private static void Dump(IReportHeading rotulaHeading, ICollection<ReportItem> reportContent)
        {
            // The heading carries only its title. Items emitted after it are added beside it in
            // the list, not as its children.
            ReportHeading reportModelHeading = new ReportHeading();
            reportModelHeading.Title = rotulaHeading.Text;

            reportContent.Add(reportModelHeading);
        }

        /// <summary>
        /// Does the same walk as the column overload, but writes into a collection of report items.
        /// </summary>
        private bool DumpPending<T>(System.Collections.Generic.IEnumerator<T> queue, Func<T, int> posSelector, System.Action<T, ICollection<ReportItem>> innerDump, int currentIndex, ICollection<ReportItem> reportContainer)
        {
            do
            {
                T element = queue.Current;
                if (posSelector(element) > currentIndex)
                {
                    return true;
                }

                innerDump(element, reportContainer);
            } while (queue.MoveNext());

            return false;
        }
    }
}
