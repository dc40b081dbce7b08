/*
 * Collects the settings of one table cell — text, alignment, format and spans — and writes them
 * into a report table only when Commit is called. The setters return the same cell so calls can be
 * chained. Commit maps the plugin's alignment and format values to the report library's styles
 * through two lookup tables.
 */
using System.Collections.Generic;
using BRASATRA.Plugin.Report;
using S4.Report.ReportModel;
using S4.Report;

namespace Licensing
{
    internal class CellReport : ICellReport, ICell
    {
        private readonly ReportTable table;
        private readonly int rowIndex;
        private readonly int cellIndex;

        private readonly Dictionary<Alignment, CellStyle> alignments = new Dictionary<Alignment, CellStyle>
        {
            {Alignment.Center, CellStyle.Center},
            {Alignment.Left, CellStyle.Left},
            {Alignment.Neutral, CellStyle.Neutral},
            {Alignment.Right, CellStyle.Right}
        };

        /// <summary>
        /// Warning and YellowBackground both map to the yellow background type, so the two look the
        /// same.
        /// </summary>
        private readonly Dictionary<CellFormat, CellType> formats = new Dictionary<CellFormat, CellType>
        {
            {CellFormat.Bold, CellType.BoldText},
            {CellFormat.Header, CellType.Header},
            {CellFormat.Health, CellType.Health},
            {CellFormat.Normal, CellType.Text},
            {CellFormat.TransparentText, CellType.TransparentText},
            {CellFormat.Warning, CellType.YellowBackground},
            {CellFormat.YellowBackground, CellType.YellowBackground}
        };

        /// <summary>
        /// Stays null until SetAlignment is called. Commit then leaves the report cell's own
        /// default alignment.
        /// </summary>
        private Alignment? alignment;

        /// <summary>
        /// Starts at the enum's default value. Commit looks every format up in formats, so a value
        /// missing from that table makes Commit throw.
        /// </summary>
        private CellFormat format;

        /// <summary>
        /// Written unchanged as the column span (the same applies to joinDown and the row span).
        /// The default is 0.
        /// </summary>
        private int joinRight;

        private int joinDown;

        /// <summary>
        /// Starts empty, so a committed cell that never got content writes empty text.
        /// </summary>
        private string text = "";

        public CellReport(int rowIndex, int cellIndex, ReportTable table)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(table, "table");
            this.cellIndex = cellIndex;
            this.rowIndex = rowIndex;
            this.table = table;
        }

        public ICell SetContent(string content)
        {
            text = content;
            return this;
        }

        public ICell SetAlignment(Alignment alignment)
        {
            this.alignment = alignment;
            return this;
        }

        public ICell SetFormat(CellFormat format)
        {
            this.format = format;
            return this;
        }

        public ICell SetJoinRight(int nrOfCells)
        {
            joinRight = nrOfCells;
            return this;
        }

        public ICell SetJoinDown(int nrOfCells)
        {
            joinDown = nrOfCells;
            return this;
        }

        public void Commit()
        {
            // Commit writes the text first, then a fresh format object, to the position given at
            // construction. Calling Commit again overwrites both.
            table.SetContent(rowIndex, cellIndex, new ReportCellText(text));
            var cellFormat = new s4rep.ReportCell(formats[format]);
            if (alignment.HasValue)
            {
                cellFormat.Alignment = alignments[alignment.Value];
            }

            cellFormat.ColumnSpan = joinRight;
            cellFormat.RowSpan = joinDown;
            table.SetFormat(rowIndex, cellIndex, cellFormat);
        }
    }
}
