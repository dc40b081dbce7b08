using System;

namespace S4.Report
{
    /// <summary>
    /// A table of text cells, each with an optional format. Width is in percent of the page's text
    /// width when WidthMode is Fixed.
    /// </summary>
    public class ReportTable : ReportItem
    {
        private readonly ReportCellText[,] contents;
        private readonly ReportCell[,] formats;

        public ReportTable(int rows, int columns)
        {
            if (rows < 1 || columns < 1)
            {
                throw new ArgumentOutOfRangeException(rows < 1 ? "rows" : "columns");
            }

            contents = new ReportCellText[rows, columns];
            formats = new ReportCell[rows, columns];
            IsBordered = true;
            HeaderSize = 1;
        }

        public int Rows
        {
            get { return contents.GetLength(0); }
        }

        public int Columns
        {
            get { return contents.GetLength(1); }
        }

        public TableWidthMode WidthMode { get; set; }

        public double Width { get; set; }

        /// <summary>
        /// The width as a share of the page's text width (1 is the full width).
        /// </summary>
        public double RelativeWidth
        {
            get { return Width / 100; }
            set
            {
                WidthMode = TableWidthMode.Fixed;
                Width = value * 100;
            }
        }

        public bool EvenlySpacedColumns { get; set; }

        public TableAlignment Alignment { get; set; }

        public bool IsBordered { get; set; }

        /// <summary>
        /// Repeats the first HeaderSize rows on each page the table runs over.
        /// </summary>
        public bool RepeatHeader { get; set; }

        /// <summary>
        /// The number of rows at the top of the table that form its header.
        /// </summary>
        public int HeaderSize { get; set; }

        public void SetContent(int row, int column, ReportCellText content)
        {
            contents[row, column] = content;
        }

        public void SetFormat(int row, int column, ReportCell format)
        {
            formats[row, column] = format;
        }

        public ReportCellText GetContent(int row, int column)
        {
            return contents[row, column];
        }

        public ReportCell GetFormat(int row, int column)
        {
            return formats[row, column];
        }
    }
}
