// Stands in for SourceGrid 4 (SourceGrid.dll, not served on NuGet): the grid that NoiseLevelForm edits the
// noise levels in. Only the members NoiseLevelForm calls, built on WinForms' DataGridView: row 0 (FixedRows)
// gives the column headers, each other cell shows its value, is edited with its editor and tells its
// controllers when the edit ends.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid
{
    public class Grid : DataGridView
    {
        private readonly List<Cells.Cell[]> rows = new List<Cells.Cell[]>();
        private int columnCount;
        private int fixedRows;

        public Grid()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            Columns = new ColumnList(this);
            Rows = new RowList(this);
            CellFormatting += OnCellFormatting;
            CellParsing += OnCellParsing;
            CellEndEdit += OnCellEndEdit;
            EditingControlShowing += OnEditingControlShowing;
            CurrentCellChanged += OnCurrentCellChanged;
        }

        public new ColumnList Columns { get; }

        public new RowList Rows { get; }

        public bool EnableSort { get; set; }

        public CellOptimizeMode OptimizeMode { get; set; }

        public string ToolTipText { get; set; }

        public new GridSelectionMode SelectionMode
        {
            get { return base.SelectionMode == DataGridViewSelectionMode.FullRowSelect ? GridSelectionMode.Row : base.SelectionMode == DataGridViewSelectionMode.FullColumnSelect ? GridSelectionMode.Column : GridSelectionMode.Cell; }
            set { base.SelectionMode = value == GridSelectionMode.Row ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect; }
        }

        /// <summary>The rows that head the columns; only the first is shown, as the header row.</summary>
        public int FixedRows
        {
            get { return fixedRows; }
            set { fixedRows = value; Rebuild(); }
        }

        public Cells.Cell this[int row, int column]
        {
            get { return rows[row][column]; }
            set
            {
                rows[row][column] = value;
                if (value != null)
                {
                    value.Grid = this;
                }
                if (row < fixedRows)
                {
                    base.Columns[column].HeaderText = value == null ? "" : Convert.ToString(value.Value);
                }
                else
                {
                    DataGridViewCell cell = base.Rows[row - fixedRows].Cells[column];
                    cell.Value = value?.Value;
                    cell.ReadOnly = value == null || value.Editor == null || !value.IsSelectable;
                }
            }
        }

        /// <summary>Sets the grid to rows x columns; the cells that stay keep their contents.</summary>
        public void Redim(int rowCount, int newColumnCount)
        {
            while (rows.Count > rowCount)
            {
                rows.RemoveAt(rows.Count - 1);
            }
            while (rows.Count < rowCount)
            {
                rows.Add(new Cells.Cell[newColumnCount]);
            }
            for (int i = 0; i < rows.Count; i++)
            {
                Cells.Cell[] cells = rows[i];
                Array.Resize(ref cells, newColumnCount);
                rows[i] = cells;
            }
            columnCount = newColumnCount;
            Rebuild();
        }

        internal void InsertRow(int index)
        {
            rows.Insert(index, new Cells.Cell[columnCount]);
            Rebuild();
        }

        internal Cells.Cell CellAt(int viewRow, int column)
        {
            int row = viewRow + fixedRows;
            return row >= 0 && row < rows.Count && column >= 0 && column < columnCount ? rows[row][column] : null;
        }

        /// <summary>Lays the DataGridView out anew from the cells.</summary>
        private void Rebuild()
        {
            base.Rows.Clear();
            while (base.Columns.Count > columnCount)
            {
                base.Columns.RemoveAt(base.Columns.Count - 1);
            }
            while (base.Columns.Count < columnCount)
            {
                base.Columns.Add(new DataGridViewTextBoxColumn { SortMode = DataGridViewColumnSortMode.NotSortable });
            }
            for (int c = 0; c < columnCount; c++)
            {
                base.Columns[c].HeaderText = fixedRows > 0 && rows.Count > 0 && rows[0][c] != null ? Convert.ToString(rows[0][c].Value) : "";
            }
            for (int r = fixedRows; r < rows.Count; r++)
            {
                int index = base.Rows.Add();
                for (int c = 0; c < columnCount; c++)
                {
                    Cells.Cell cell = rows[r][c];
                    base.Rows[index].Cells[c].Value = cell?.Value;
                    base.Rows[index].Cells[c].ReadOnly = cell == null || cell.Editor == null || !cell.IsSelectable;
                }
            }
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            Cells.Cell cell = e.RowIndex < 0 ? null : CellAt(e.RowIndex, e.ColumnIndex);
            if (cell == null)
            {
                return;
            }
            if (cell.Editor != null && cell.Editor.TypeConverter != null && cell.Value != null)
            {
                e.Value = cell.Editor.TypeConverter.ConvertToString(cell.Value);
                e.FormattingApplied = true;
            }
            cell.View?.Apply(new CellContext(this, new Position(e.RowIndex + fixedRows, e.ColumnIndex), cell), e.CellStyle);
        }

        private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            Cells.Cell cell = CellAt(CurrentCell.RowIndex, CurrentCell.ColumnIndex);
            if (cell?.Editor != null)
            {
                cell.Editor.Prepare(e.Control);
            }
        }

        /// <summary>The typed text becomes the editor's value type, kept within its range; text it cannot read keeps the old value.</summary>
        private void OnCellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            Cells.Cell cell = CellAt(e.RowIndex, e.ColumnIndex);
            if (cell?.Editor == null)
            {
                return;
            }
            object value;
            e.Value = cell.Editor.TryParse(Convert.ToString(e.Value), out value) ? value : cell.Value;
            e.ParsingApplied = true;
        }

        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            Cells.Cell cell = CellAt(e.RowIndex, e.ColumnIndex);
            if (cell == null)
            {
                return;
            }
            cell.Value = base.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            CellContext context = new CellContext(this, new Position(e.RowIndex + fixedRows, e.ColumnIndex), cell);
            foreach (Cells.Controllers.ControllerBase controller in cell.Controllers)
            {
                controller.OnEditEnded(context, EventArgs.Empty);
            }
        }

        /// <summary>A cell with an Unselectable controller passes the focus on to the next cell of its row that takes it.</summary>
        private void OnCurrentCellChanged(object sender, EventArgs e)
        {
            if (CurrentCell == null)
            {
                return;
            }
            Cells.Cell cell = CellAt(CurrentCell.RowIndex, CurrentCell.ColumnIndex);
            if (cell == null || cell.IsSelectable)
            {
                return;
            }
            for (int c = 0; c < columnCount; c++)
            {
                Cells.Cell other = CellAt(CurrentCell.RowIndex, c);
                if (other != null && other.IsSelectable)
                {
                    int row = CurrentCell.RowIndex;
                    BeginInvoke(new Action(() => { if (row < base.Rows.Count) CurrentCell = base.Rows[row].Cells[c]; }));
                    return;
                }
            }
        }

        public sealed class ColumnList
        {
            private readonly Grid grid;

            internal ColumnList(Grid grid)
            {
                this.grid = grid;
            }

            public DataGridViewColumn this[int index] => ((DataGridView)grid).Columns[index];
        }

        public sealed class RowList
        {
            private readonly Grid grid;

            internal RowList(Grid grid)
            {
                this.grid = grid;
            }

            public void Insert(int index)
            {
                grid.InsertRow(index);
            }
        }
    }
}
