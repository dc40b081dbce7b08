/*
 * Builds a report table through a grid of cell builders created up front for every position.
 * Callers set up cells through Cell, choose the width and column spacing, then call Configure.
 * Configure applies the settings and commits every cell to the table. GetTable refuses to return
 * the table before Configure has run.
 */
using System;
using BRASATRA.Plugin.Report;
using S4.Report;

namespace Licensing
{
    internal class TableReport : ITableReport, ITable
    {
        private readonly ReportTable table;
        private readonly ICellFactory cellBuilderFactory;
        private ICellReport[,] cells;
        private bool configured;
        private double? width;
        private bool evenlySpacedColumns;

        public TableReport(int rows, int columns, s4rep.ReportSectionFactory tableFactory, ICellFactory cellBuilderFactory)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(tableFactory, "tableFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(cellBuilderFactory, "cellBuilderFactory");
            this.cellBuilderFactory = cellBuilderFactory;
            table = tableFactory.CreateTable(rows, columns);
            CreateCells(rows, columns);
        }

        public void ForceEvenlySpacedColumns()
        {
            evenlySpacedColumns = true;
        }

        public void SetWidth(double tableWidth)
        {
            width = tableWidth;
        }

        /// <summary>
        /// Positions outside the grid given at construction throw.
        /// </summary>
        public ICell Cell(int row, int column)
        {
            return cells[row, column];
        }

        public ReportTable GetTable()
        {
            if (!configured)
            {
                // Without Configure, no cell content or width has reached the table yet.
                throw new InvalidOperationException("Call to configure needed before getting table");
            }

            return table;
        }

        public void Configure()
        {
            // With a width set, the table uses a fixed width. Otherwise it sizes itself
            // automatically.
            if (width.HasValue)
            {
                table.WidthMode = TableWidthMode.Fixed;
                table.Width = width.Value;
            }
            else
            {
                table.WidthMode = TableWidthMode.Auto;
            }

            table.EvenlySpacedColumns = evenlySpacedColumns;
            // Every cell is committed, including ones never set, which then write empty text.
            // Calling Configure again commits all cells again.
            foreach (ICellReport cell in cells)
            {
                cell.Commit();
            }

            configured = true;
        }

        private void CreateCells(int rows, int columns)
        {
            cells = new ICellReport[rows, columns];
            for (var row = 0; row < rows; row++)
            {
                for (var column = 0; column < columns; column++)
                {
                    // Each builder is bound to this table and its own row and column.
                    cells[row, column] = cellBuilderFactory.CreateCell(row, column, table);
                }
            }
        }
    }
}
