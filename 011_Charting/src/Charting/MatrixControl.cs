/*
 * Draws a grid of checkbox images with arbitrary label objects as row and column headers, keeps
 * the checked state as a list of bool rows, and lets the mouse toggle single cells or whole rows
 * and columns. The images are copied from the screen rather than rendered: a small CheckBox sits
 * at the control's origin, and each of its Paint events leads the next OnPaint to capture one look
 * (checked, unchecked, disabled indeterminate) into static bitmaps shared by all instances.
 * Changing Rows, Columns, captions or gaps runs RecalculateLayout, which measures the headers and
 * fixes every cell rectangle; SetAutoscrollMinSize then shifts the whole grid according to
 * ContentAlignment. Cell changes go through SetCell. It asks CellChanging for a veto, mirrors
 * square matrices in diagonal mode and, under StrictRelations, spreads the change to indirectly
 * linked cells. Suspend silences the events but does not block the changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Charting
{
    /// <summary>
    /// Cell rectangles are stored in layout coordinates that ignore scrolling and alignment.
    /// xoffset and yoffset add matrixOrigin and AutoScrollPosition wherever cells are drawn or
    /// hit-tested, so both parts must stay consistent when size or alignment changes.
    /// </summary>
    [DefaultProperty("Rows"), DefaultEvent("MatrixValueChanged")]
    public class MatrixControl : UserControl
    {    
        #region "Variablen"
        /// <summary>
        /// Horizontale und Vertikale Ueberschriften
        /// </summary>
        private object[] columns, rows;
        /// <summary>
        /// Matrixwerte
        /// </summary>
        private List<List<bool>> values;
        /// <summary>
        /// Rechtecke der CheckBoxes
        /// </summary>
        private Rectangle[,] CheckBoxRectangles;

        /// <summary>
        /// Bilder der CheckBox (markiert, nicht markiert, Diagonale), einmalig vom Bildschirm kopiert.
        /// </summary>
        private static Bitmap C_DefaultChecked, C_DefaultUnChecked, C_DefaultDiagonal;
        /// <summary>
        /// Wird gesetzt, sobald die interne CheckBox gezeichnet wurde.
        /// </summary>
        private static bool checkBoxPainted;
        #endregion

        #region "Eigenschaften"
        /// <summary>
        /// Row and column exclusivity are never both on: turning this on clears EnforceOneInColumn,
        /// while turning it off leaves the other flag as it is. In this mode a left click clears
        /// the clicked cell's row before checking the cell (see OnMouseClick).
        /// </summary>
        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("If true, exactly one checkbox per row must be checked.")]
        public bool EnforceOneInRow
        {
            get { return oneInRow; }
            set
            {
                if (oneInRow != value)
                {
                    this.oneInRow = value;
                    this.oneInColumn = oneInColumn && !oneInRow;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Mirror of EnforceOneInRow: switching this on clears oneInRow, and a left click then
        /// clears the clicked cell's column before checking it.
        /// </summary>
        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("If true, exactly one checkbox per column must be checked.")]
        public bool EnforceOneInColumn
        {
            get { return oneInColumn; }
            set
            {
                if (oneInColumn != value)
                {
                    this.oneInColumn = value;
                    this.oneInRow = oneInRow && !oneInColumn;

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Zeigt an, ob die Spaltenueberschrift anklickbar ist.
        /// </summary>
        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("If true the user can toggle a complete row or column by clicking on the corresponding header.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool HeaderToggle
        {
            // Header hit-testing reads this flag, or an attached header click handler, directly.
            // The setter only stores the flag and does not repaint, so a highlight already on
            // screen stays until the mouse moves.
            get { return allowRowColToggle; }
            set
            {
                if (allowRowColToggle != value)
                {
                    allowRowColToggle = value;
                }
            }
        }

        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("Entries for the left column of the matrix.")]
        [System.ComponentModel.DefaultValue(null)]
        public object[] Rows
        {
            get { return rows; }
            set
            {
                // The comparison is by array reference, so refilling the same array in place does
                // not relayout; assign a new array. The value matrix is not touched here. When the
                // length changes, the next read of Values replaces it with an all-false matrix.
                if (rows != value)
                {
                    rows = value;
                    RecalculateLayout();
                }
            }
        }

        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("Entries for the top-row of the matrix.")]
        [System.ComponentModel.DefaultValue(null)]
        public object[] Columns
        {
            get { return columns; }
            set
            {
                // Same as Rows: reference comparison, and a changed column count makes the next
                // Values read rebuild the matrix with every cell false.
                if (columns != value)
                {
                    columns = value;
                    RecalculateLayout();
                }
            }
        }

        /// <summary>
        /// Nur wirksam, wenn die Matrix quadratisch ist.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("If true, a diagonal matrix is enforced.")]
        public bool IsDiagonal
        {
            get
            {
                // A non-square matrix is never treated as diagonal, whatever the stored flag says;
                // without content the stored flag is returned. StrictRelations, hit-testing and
                // painting all read this getter, not the field.
                if (HasContent && rows.Length != columns.Length)
                    return false;
                return isDiagonal;
            }
            set
            {
                if (isDiagonal != value)
                {
                    isDiagonal = value;

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// If true and Isdiagonal is true too, indirect connections are enforced.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("If true and IsDiagonal is true too, indirect connections are enforced.")]
        [System.ComponentModel.Category("Matrix")]
        public bool StrictRelations
        {
            get
            {
                // Indirect relations need a square, diagonal (symmetric) matrix, so this is false
                // whenever IsDiagonal is false.
                return IsDiagonal && strictRelations;
            }
            set
            {
                if (strictRelations != value)
                {
                    strictRelations = value;
                    // Turning the flag on at once spreads links across the whole matrix, without
                    // events, vetoes or a repaint. When the getter is false the call does nothing.
                    CheckAllUndirectedRelations();
                }
            }
        }

        /// <summary>
        /// Ausrichtung der Matrix.
        /// </summary>
        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.DefaultValue(ContentAlignment.MiddleCenter)]
        [System.ComponentModel.Description("Location of the matrix within the Controls ClientRectangle.")]
        public ContentAlignment ContentAlignment
        {
            get { return contentAlignment; }
            set
            {
                if (contentAlignment != value)
                {
                    // Only the origin depends on the alignment, so the cell rectangles are kept
                    // and just matrixOrigin is recomputed.
                    contentAlignment = value;
                    SuspendLayout();
                    SetAutoscrollMinSize();
                    ResumeLayout();
                    this.Invalidate();
                }
            }
        }

        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("Caption above the column headers of the matrix.")]
        [System.ComponentModel.DefaultValue("")]
        public string ColumnsCaption
        {
            get { return columnsCaption; }
            set
            {
                if (columnsCaption != value)
                {
                    // A non-empty caption adds its height plus CaptionGap above the column
                    // headers, so changing it moves every cell.
                    columnsCaption = value;
                    RecalculateLayout();
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("Caption left of the row headers of the matrix.")]
        [System.ComponentModel.DefaultValue("")]
        public string RowsCaption
        {
            get { return rowsCaption; }
            set
            {
                if (rowsCaption != value)
                {
                    // The row caption is drawn rotated, so the height of its text becomes extra
                    // width to the left of the row headers (see RecalculateLayout).
                    rowsCaption = value;
                    RecalculateLayout();
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("Gap (pixels) between headers and captions.")]
        [System.ComponentModel.DefaultValue(2)]
        public int CaptionGap
        {
            get { return spaceHeaderTitle; }
            set
            {
                if (spaceHeaderTitle != value)
                {
                    // The gap is added only next to a caption that is not empty; with both
                    // captions empty it has no effect on the layout.
                    spaceHeaderTitle = value;
                    RecalculateLayout();
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.Description("Font for the Captions.")]
        [System.ComponentModel.Category("Matrix")]
        public Font CaptionFont
        {
            get
            {
                // A null stored font means the control's Font is used.
                if (captionFont != null) return captionFont;
                return this.Font;
            }
            set
            {
                if (captionFont != value)
                {
                    captionFont = value;
                    RecalculateLayout();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Follows the designer's ShouldSerialize/Reset naming pattern. The font is written to
        /// designer code only when one was set explicitly, and Reset makes the captions follow Font
        /// again.
        /// </summary>
        private bool ShouldSerializeCaptionFont() 
        { 
            return (captionFont != null); 
        }
        private void ResetCaptionFont() 
        { 
            CaptionFont = null; 
        }

        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("Gap between different cells, will be marked.")]
        [System.ComponentModel.DefaultValue(3)]
        public int SmallGap
        {
            // small_gap is the margin around each box that DrawCheckBox and DrawRowCol fill as
            // highlight; big_gap lies outside that margin and stays unpainted. Both enter EndToEnd
            // twice, once per side.
            get { return small_gap; }
            set
            {
                if (small_gap != value)
                {
                    small_gap = value;
                    RecalculateLayout();
                    this.Invalidate();
                }
            }
        }

        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("Gap between different cellsm, will not be marked.")]
        [System.ComponentModel.DefaultValue(2)]
        public int BigGap
        {
            get { return big_gap; }
            set
            {
                if (big_gap != value)
                {
                    // Either gap changes EndToEnd and with it every cell position, hence the
                    // relayout.
                    big_gap = value;
                    RecalculateLayout();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gibt an, welche Felder wahr sind
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Description("Describes link-status within the matrix.")]
        public List<List<bool>> Values
        {
            get
            {
                // The matrix is created lazily and created again whenever its row count or its
                // first row's length no longer matches the headers. In that case all previous
                // values are lost and every cell is false. Rows and Columns must be non-null
                // before this is read.
                if (values == null || values.Count != rows.Length || values[0].Count != columns.Length)
                {
                    values = new List<List<bool>>();
                    for (int i = 0; i < rows.Length; i++)
                    {
                        values.Add(new List<bool>());
                        for (int j = 0; j < columns.Length; j++)
                        {
                            values[i].Add(false);
                        }
                    }
                }
                return values;
            }
            set
            {
                if (values != value)
                {
                    // Only the outer count and the first inner list are checked. The list is kept
                    // by reference, so later edits by the caller show up after the next repaint.
                    if (!HasContent || (value.Count != rows.Length) || (value[0].Count != columns.Length))
                        throw new ArgumentException("Values must be bool[Rows.Length,Columns.Length]!", "SynchronizationMatrix.Values");
                    
                    values = value;
                    Invalidate();
                }    
            }
        }

        /// <summary>
        /// Raised after a cell actually changed, once per cell, including mirrored and dependent
        /// cells set by SetCell.
        /// </summary>
        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("Is raised, if the value of a cell was changed (by Mouse or by SetValue).")]
        [System.ComponentModel.DefaultValue(null)]
        public event CurveChangedHandler CellChanged;

        /// <summary>
        /// A handler vetoes the change by setting Locked on the FlaggedValue it receives;
        /// RaiseCellChanging returns that flag.
        /// </summary>
        [System.ComponentModel.Description("Is raised, before the value of a cell is changed (by Mouse or by SetValue) and allows to cancel the change.")]
        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.DefaultValue(null)]
        public event CurveMovedHandler CellChanging;

        /// <summary>
        /// Raised for any mouse button before the click toggles the row. The header is only
        /// hit-tested when HeaderToggle is on or a handler is attached.
        /// </summary>
        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.Description("Is raised, when the user clicks on a row header.")]
        [System.ComponentModel.DefaultValue(null)]
        public event CurveRemovedHandler RowHeaderClick;

        /// <summary>
        /// Column counterpart of RowHeaderClick, with the same hit-testing condition.
        /// </summary>
        [System.ComponentModel.Description("Is raised, when the user clicks on a column header.")]
        [System.ComponentModel.Category("Matrix")]
        [System.ComponentModel.DefaultValue(null)]
        public event CurveRemovedHandler ColumnHeaderClick;
        #endregion

        #region "Public Functions"
        /// <summary>
        /// Prueft, ob alle Felder (ausser der Diagonale) den angegebenen Wert haben.
        /// </summary>
        public bool AllCellsEqual(bool value)
        {
            // Diagonal cells are excluded only while IsDiagonal holds. Reading Values here may
            // create the matrix. With zero rows the result is true.
            for (int i = 0; i < Rows.Length; i++)
            {
                for (int j = 0; j < Columns.Length; j++)
                {
                    if (IsDiagonal && i == j)
                        continue;
                    if (Values[i][j] != value)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Setzt alle Felder (ausser der Diagonale) auf den angegebenen Wert.
        /// </summary>
        public void SetAllCells(bool value)
        {
            // Writes the matrix directly: no CellChanging veto, no CellChanged event and no
            // StrictRelations spreading. Diagonal cells keep their value while IsDiagonal holds.
            for (int i = 0; i < Rows.Length; i++)
            {
                for (int j = 0; j < Columns.Length; j++)
                {
                    if (IsDiagonal && i == j)
                        continue;
                    Values[i][j] = value;
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Rows und Columns im gleichen Format wie die Ueberschriften.
        /// </summary>
        public void SetCellByLabel(object aRow, object aColumn, bool aValue)
        {
            // Array.IndexOf compares with Equals and takes the first match, so duplicate labels
            // address the first one, and unknown labels are ignored without notice. No events are
            // raised and nothing is repainted.
            int iIdx1 = Array.IndexOf(Rows, aRow);
            int iIdx2 = Array.IndexOf(Columns, aColumn);

            if ((iIdx1 >= 0) && (iIdx2 >= 0))
            {
                this.Values[iIdx1][iIdx2] = aValue;
            }
        }
        /// <summary>
        /// Calls nest, so each Suspend needs its own Resume. While the count is above zero, all
        /// four events are skipped and RaiseCellChanging reports no veto, so changes still happen.
        /// </summary>
        public void Suspend()
        {
            suspendCount++;
        }
        public void Resume()
        {
            // An unmatched Resume leaves the count at zero instead of going negative.
            suspendCount = Math.Max(suspendCount - 1, 0);
        }

        /// <summary>
        /// aIndex may range from 0 to the current row count. The value row is inserted at the same
        /// index as the label, so the size check in Values still matches and the existing cells
        /// survive. The field values is used directly, so the matrix must already exist. Example:
        /// rows {A,B,C} with aIndex 1 give {A,X,B,C}.
        /// </summary>
        public void InsertRow(int aIndex, object aRow)
        {
            object[] newRows = new object[rows.Length + 1];

            newRows[aIndex] = aRow;

            // Erstellt einen Datensatz in der Länge der Spaltenanzahl
            List<bool> newValueRow = new List<bool>();

            for (int k = 0; k < columns.Length; k++)
            {
                newValueRow.Add(false);
            }
            values.Insert(aIndex, newValueRow);

            // Uebertraegt die Zeilen in das neue Array;
            for (int i = 0; i < rows.Length; i++)
            {
                if (i < aIndex)
                {
                    newRows[i] = rows[i];
                }
                else
                {
                    // Labels at or after aIndex move one slot down, around the new label already
                    // placed at aIndex.
                    newRows[i + 1] = rows[i];
                }
            }
            rows = newRows;
            RecalculateLayout();
        }

        /// <summary>
        /// Counterpart of InsertRow: labels are shifted, the new label is placed, and a false cell
        /// is inserted at aIndex in every value row, so the matrix keeps the size Values expects.
        /// </summary>
        public void InsertColumn(int aIndex, object aColumn)
        {
            object[] NewColumns = new object[columns.Length + 1];
            for (int i = 0; i < columns.Length; i++)
            {
                if (i < aIndex)
                {
                    NewColumns[i] = columns[i];
                }
                else
                {
                    NewColumns[i + 1] = columns[i];
                }
            }
            NewColumns[aIndex] = aColumn;

            // Fügt der Werte-Matrix eine neue Spalte hinzu.
            for (int i = 0; i < rows.Length; i++)
                values[i].Insert(aIndex, false);

            columns = NewColumns;
            RecalculateLayout();
        }

        /// <summary>
        /// Order matters: first the cell itself, then its mirror [column][row] when the matrix is
        /// diagonal, then the StrictRelations dependents, which are computed from the already
        /// updated values. Every step asks CellChanging separately, so a veto on one cell does not
        /// stop the others, and each applied change raises its own CellChanged. Cells that already
        /// hold the value raise nothing.
        /// </summary>
        public void SetCell(int row, int column, bool value)
        {
            if (Values[row][column] != value)
            {
                // Event auslösen
                if (!RaiseCellChanging(row, column, value))
                {
                    values[row][column] = value;
                    RaiseCellChanged(row, column, value);
                }
            }

            // Keeps a diagonal matrix symmetric. For a cell on the diagonal the mirror is the same
            // cell, which already holds the value.
            if (IsDiagonal && values[column][row] != value && !RaiseCellChanging(row, column, value))
            {
                values[column][row] = value;
                RaiseCellChanged(column, row, value);
            }

            if (StrictRelations)
            {
                List<CellPosition> details = GetDependencies(row, column, value);
                foreach (CellPosition position in details)
                {
                    // Setting true links every reported cell. Clearing handles only entries in the
                    // clicked row together with their mirrors, and the reported entries with the
                    // row in the column position are exactly those mirrors. Links between other
                    // members of the group remain.
                    if (value)
                    {
                        if (values[position.Row][position.Column] != value && !RaiseCellChanging(position.Row, position.Column, value))
                        {
                            values[position.Row][position.Column] = value;
                            RaiseCellChanged(position.Row, position.Column, value);
                        }
                    }
                    else
                    {
                        if (position.Row == row)
                        {
                            if (values[position.Row][position.Column] != value && !RaiseCellChanging(position.Row, position.Column, value))
                            {
                                values[position.Row][position.Column] = value;
                                RaiseCellChanged(position.Row, position.Column, value);
                            }
                            if (values[position.Column][position.Row] != value && !RaiseCellChanging(position.Column, position.Row, value))
                            {
                                values[position.Column][position.Row] = value;
                                RaiseCellChanged(position.Column, position.Row, value);
                            }
                        }
                    }
                }
            }

            Invalidate();
        }

        public bool GetCell(int row, int column)
        {
            // Goes through Values, so it may create the all-false matrix; the indices must lie
            // inside Rows and Columns.
            return Values[row][column];
        }
        /// <summary>
        /// Rows und Columns im gleichen Format wie die Ueberschriften.
        /// </summary>
        public bool GetCellByLabel(object aRow, object aColumn)
        {
            // An unknown row or column label gives false, the same result as an unchecked cell.
            int iIdx1 = Array.IndexOf(Rows, aRow);
            int iIdx2 = Array.IndexOf(Columns, aColumn);

            if ((iIdx1 >= 0) && (iIdx2 >= 0))
            {
                return this.Values[iIdx1][iIdx2];
            }
            return false;
        }

        /// <summary>
        /// Berechnet die Anordnung der Ueberschriften und CheckBoxen neu.
        /// Die Werte-Matrix wird dabei nicht veraendert.
        /// </summary>
        public void RecalculateLayout()
        {
            // Without at least one row and one column nothing is measured, and CheckBoxRectangles
            // and the header sizes keep their previous values.
            if (this.rows == null || this.columns == null || this.rows.Length <= 0 || this.columns.Length <= 0)
                return;

            this.SuspendLayout();
            // Clearing and re-adding leaves the capture CheckBox as the only child control.
            this.Controls.Clear();
            this.Controls.Add(checkBox);

            // Row labels are drawn horizontally, so the widest one sets the header width. Column
            // labels are drawn rotated by 270 degrees, so their text width becomes the header
            // height. Each gets 5 pixels of padding.
            widthrowheader = -1;
            for (int i = 0; i < rows.Length; i++)
            {
                widthrowheader = Math.Max(widthrowheader, ALSAZO.GUI.Static.GetStringWidth(rows[i].ToString(), this.Font));
            }

            heightcolumnheader = -1;
            for (int i = 0; i < columns.Length; i++)
            {
                heightcolumnheader = Math.Max(heightcolumnheader, ALSAZO.GUI.Static.GetStringWidth(columns[i].ToString(), this.Font));
            }
            widthrowheader += 5;
            heightcolumnheader += 5;

            // RowsCaption wird gedreht gezeichnet
            Size wField = (RowsCaption == "") ? Size.Empty :
                ALSAZO.GUI.Static.GetStringSize(RowsCaption, CaptionFont);
            // Width and height are swapped to give the footprint of the rotated text. An empty
            // caption gives Size.Empty and therefore no extra space.
            rowsCaptionSize = new Size(wField.Height, wField.Width);
            columnsCaptionSize = (ColumnsCaption == "") ? Size.Empty :
                ALSAZO.GUI.Static.GetStringSize(ColumnsCaption, CaptionFont);

            CheckBoxRectangles = new Rectangle[Rows.Length, Columns.Length];

            // wc and wr are the left and top edges of the cell grid in layout coordinates: the
            // header size, plus the caption size and CaptionGap when a caption exists.
            int wc = widthrowheader;
            if (rowsCaptionSize.Width > 0)
                wc += rowsCaptionSize.Width + spaceHeaderTitle;

            int wr = heightcolumnheader;
            if (columnsCaptionSize.Height > 0)
                wr += columnsCaptionSize.Height + spaceHeaderTitle;

            for (int i = 0; i < Rows.Length; i++)
            {
                for (int j = 0; j < Columns.Length; j++)
                {
                    // Each cell takes EndToEnd pixels, with the box centred in it. With defaults
                    // (box 13, small gap 3, big gap 2) EndToEnd is 23, so each box starts 5 pixels
                    // into its cell and column 2's box begins at wc + 51.
                    CheckBoxRectangles[i, j].Location = new Point(
                        wc + j * EndToEnd + (EndToEnd - checkBoxWidth) / 2,
                        wr + i * EndToEnd + (EndToEnd - checkBoxWidth) / 2);
                    CheckBoxRectangles[i, j].Size = new Size(checkBoxWidth, checkBoxWidth);
                }
            }

            // The scroll area covers the headers plus whichever is larger, the grid or the caption
            // along it, so a caption longer than the grid enlarges the scroll area.
            this.AutoScrollMinSize = new Size(wc + Math.Max(columns.Length * EndToEnd, columnsCaptionSize.Width), wr + Math.Max(rows.Length * EndToEnd, rowsCaptionSize.Height));
            // Must run after the measuring above, because matrixOrigin is derived from the same
            // sizes.
            SetAutoscrollMinSize();
            this.ResumeLayout();
            this.Invalidate();
        }
        #endregion

        #region "Prozeduren"
        private bool IsSuspended { get { return this.suspendCount != 0; } }

        /// <summary>
        /// Highlights one cell: the box rectangle is grown by small_gap on each side and moved by
        /// the current offsets. The size is one less than the grown box because DrawRectangle draws
        /// one pixel wider and higher than the size it is given; with defaults the outline spans 19
        /// pixels. OnPaint calls this before drawing the images, so the box stays on top.
        /// </summary>
        private void DrawCheckBox(Graphics Grafik, int row, int column)
        {
            using (Brush Masker = new SolidBrush(SystemColors.Info))
            {
                Rectangle rct = CheckBoxRectangles[row, column];

                rct.Location = new Point(
                    rct.Location.X + xoffset() - small_gap,
                    rct.Location.Y + yoffset() - small_gap);
                rct.Size = new Size(checkBoxWidth + 2 * small_gap - 1,
                    checkBoxWidth + 2 * small_gap - 1);

                Grafik.FillRectangle(Masker, rct);
                Grafik.DrawRectangle(Pens.Black, rct);
            }
        }

        /// <summary>
        /// Gleicht die indirekten Beziehungen der gesamten Matrix an.
        /// </summary>
        private void CheckAllUndirectedRelations()
        {
            // Walks only the upper triangle (column greater than row) and copies each cell's value
            // onto every dependent GetDependencies reports, without events, vetoes or a repaint.
            // Because it writes while iterating, later cells already see links spread by earlier
            // ones. StrictRelations implies a square matrix, so values[row][column] stays in
            // range.
            if (StrictRelations)
            {
                for (int row = 0; row < rows.Length; row++)
                {
                    for (int column = row + 1; column < columns.Length; column++)
                    {
                        List<CellPosition> details = GetDependencies(row, column, values[row][column]);
                        foreach (CellPosition position in details)
                        {
                            values[position.Row][position.Column] = values[row][column];
                        }
                    }
                }
            }
        }

        // Alle Felder, die durch die Aenderung von [row][column] mit betroffen sind
        private List<CellPosition> GetDependencies(int row, int column, bool value)
        {
            // Gathers a group of indices: row and column, plus every index linked to row in row's
            // line, otherwise linked to column in column's column. Every ordered pair in the group
            // that is off the diagonal and whose value differs from value is a candidate. Setting
            // reports all candidates; clearing reports only those in row's row or column. Example:
            // with [0][1] and [1][0] set, SetCell(1,2,true) first sets [1][2] and [2][1], the
            // group becomes {1,2,0}, and [2,0] and [0,2] are returned.
            List<CellPosition> list = new List<CellPosition>();

            if (StrictRelations)
            {
                List<int> SelectedIndexes = new List<int>();
                SelectedIndexes.Add(row);
                SelectedIndexes.Add(column);

                // Loops over Columns but also uses ll as a row index, which is in range because
                // StrictRelations requires a square matrix.
                for (int ll = 0; ll < Columns.Length; ll++)
                {
                    if (ll != row && values[row][ll])
                    {
                        if (!SelectedIndexes.Contains(ll))
                            SelectedIndexes.Add(ll);
                    }
                    else
                    {
                        if (ll != column && values[ll][column])
                        {
                            if (!SelectedIndexes.Contains(ll))
                                SelectedIndexes.Add(ll);
                        }
                    }
                }

                foreach (int x in SelectedIndexes)
                {
                    foreach (int y in SelectedIndexes)
                    {
                        // The cell (row, column) itself is left out because the caller changes it
                        // directly.
                        if (x != y && (x != row || y != column))
                        {
                            if (values[x][y] != value)
                            {
                                if (value)
                                {
                                    list.Add(new CellPosition(x, y));
                                }
                                else
                                {
                                    if (x == row || y == row)
                                    {
                                        list.Add(new CellPosition(x, y));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Fills the highlight band from the left edge across a row up to the given column, and/or
        /// from the top down a column to the given row, then outlines the result. x[1..2] and
        /// y[1..2] reproduce that cell's DrawCheckBox rectangle: the header plus HeaderWidth equals
        /// wc, and the cell start plus big_gap equals the box start minus small_gap.
        /// </summary>
        private void DrawRowCol(Graphics Grafik, int row, int column, bool drawrow, bool drawcolumn)
        {
            using (Brush Masker = new SolidBrush(SystemColors.Info))
            {
                int[] x = new int[3], y = new int[3];
                x[0] = 0;
                x[1] = widthrowheader + column * EndToEnd + big_gap;
                x[2] = x[1] + checkBoxWidth + 2 * small_gap - 1;
                y[0] = 0;
                y[1] = heightcolumnheader + row * EndToEnd + big_gap;
                y[2] = y[1] + checkBoxWidth + 2 * small_gap - 1;
                // A -1 index targets the header alone: the far edge then comes out at the header
                // size minus big_gap minus 1. The extra 5 pixels move it, with defaults, exactly
                // to where the first cell's highlight would start.
                if (column == -1) x[2] += 5;
                if (row == -1) y[2] += 5;
                int HeaderWidth, HeaderHeight;
                HeaderWidth = (rowsCaptionSize.Width > 0) ? rowsCaptionSize.Width + spaceHeaderTitle : 0;
                HeaderHeight = (columnsCaptionSize.Height > 0) ? columnsCaptionSize.Height + spaceHeaderTitle : 0;
                // All points get the same alignment, scroll and caption offsets as the cell
                // rectangles.
                for (int c = 0; c < 3; c++)
                {
                    x[c] += matrixOrigin.X + this.AutoScrollPosition.X + HeaderWidth;
                    y[c] += matrixOrigin.Y + this.AutoScrollPosition.Y + HeaderHeight;
                }
                if (drawrow)
                    Grafik.FillRectangle(Masker, x[0], y[1], x[2] - x[0], y[2] - y[1]);
                if (drawcolumn)
                    Grafik.FillRectangle(Masker, x[1], y[0], x[2] - x[1], y[2] - y[0]);
                // Six segments trace the L-shaped outline of the row band and the column band
                // together, so no line is drawn where they overlap at the cell.
                if (drawrow && drawcolumn)
                {
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[0], y[1], x[0], y[2]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[0], y[2], x[2], y[2]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[2], y[2], x[2], y[0]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[2], y[0], x[1], y[0]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[1], y[0], x[1], y[1]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[1], y[1], x[0], y[1]);
                }
                else if (drawrow)
                {
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[0], y[1], x[2], y[1]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[2], y[1], x[2], y[2]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[2], y[2], x[0], y[2]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[0], y[2], x[0], y[1]);
                }
                else if (drawcolumn)
                {
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[1], y[0], x[1], y[2]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[1], y[2], x[2], y[2]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[2], y[2], x[2], y[0]);
                    Grafik.DrawLine(System.Drawing.Pens.Black, x[2], y[0], x[1], y[0]);
                }
            }
        }

        /// <summary>
        /// Sind alle CheckBox-Bilder vorhanden?
        /// </summary>
        [Browsable(false)]
        private static bool BitmapsReady
        {
            get
            {
                // The three captures are static, so once any instance has finished them, every
                // later instance paints at once without capturing.
                return (C_DefaultChecked != null && C_DefaultDiagonal != null && C_DefaultUnChecked != null);
            }
        }

        /// <summary>
        /// Kopiert nacheinander die Bilder der internen CheckBox (markiert, nicht markiert, unbestimmt) vom Bildschirm.
        /// </summary>
        private void SetUpCheckboxes()
        {
            // Performs one capture per call and then changes the CheckBox's state. The CheckBox
            // repaints, checkBox_Paint sets checkBoxPainted and invalidates, and the next OnPaint
            // performs the next capture. The order is checked (from the constructor), unchecked,
            // then disabled indeterminate, which is used for diagonal cells.
            if (!this.Visible || !checkBoxPainted)
                return;

            // CopyFromScreen reads whatever is visible at the control's top-left corner, where the
            // CheckBox sits, so the control must be visible there.
            System.Drawing.Point ptp = this.PointToScreen(new Point(0, 0));
            if (C_DefaultChecked == null)
            {
                checkBoxPainted = false;
                int scanSize = 40;
                Bitmap bmpScan = new Bitmap(scanSize, scanSize);
                Graphics grpScan = Graphics.FromImage(bmpScan);
                // Hintergrundhelligkeit bestimmen
                grpScan.CopyFromScreen(ptp.X, ptp.Y, 0, 0, new Size(scanSize, scanSize));
                // The bottom-right pixel of the 40x40 scan serves as the background. A brightness
                // difference above 0.2 along pixel row 5 then marks the box's edges.
                float bkgrBrightness = bmpScan.GetPixel(scanSize - 1, scanSize - 1).GetBrightness();

                checkBoxWidth = 10;

                int xTopleft = 0;
                int xBottomRight = 10;

                // Scans leftwards from x = 39 down to 10 for the right edge; if nothing differs,
                // the edge stays at 10. The left edge is the first differing pixel from the left.
                // Example: edges at 1 and 13 give a width of 13.
                for (int x = scanSize - 1; x >= 10; x--)
                {
                    float br = bmpScan.GetPixel(x, 5).GetBrightness();
                    if (Math.Abs(br - bkgrBrightness) > .2f)
                    {
                        xBottomRight = x;
                        break;
                    }
                }
                for (int x = 0; x < xBottomRight; x++)
                {
                    float br = bmpScan.GetPixel(x, 5).GetBrightness();
                    if (Math.Abs(br - bkgrBrightness) > .2f)
                    {
                        xTopleft = x;
                        break;
                    }
                }
                // The measured width replaces the default 13 and, through EndToEnd, sets this
                // instance's cell spacing.
                checkBoxWidth = xBottomRight - xTopleft + 1;
                C_DefaultChecked =
                    new Bitmap(checkBoxWidth,
                        checkBoxWidth);

                // The scan is cropped at the control's corner, where the next two captures start
                // too, so the three images line up.
                Graphics graphics =
                    Graphics.FromImage(C_DefaultChecked);
                graphics.DrawImageUnscaled(bmpScan,
                0, 0, checkBoxWidth, checkBoxWidth);
                graphics.Dispose();
                grpScan.Dispose();
                bmpScan.Dispose();
                // Unchecking makes the CheckBox repaint, which leads to the next capture.
                this.checkBox.Checked = false;
                return;
            }
            if (C_DefaultUnChecked == null)
            {
                // Reset so the next capture waits until the CheckBox has repainted in its new
                // state.
                checkBoxPainted = false;

                C_DefaultUnChecked = new Bitmap(checkBoxWidth, checkBoxWidth);
                Graphics grpScan = Graphics.FromImage(C_DefaultUnChecked);
                grpScan.CopyFromScreen(ptp.X, ptp.Y, 0, 0, new Size(checkBoxWidth, checkBoxWidth));
                grpScan.Dispose();
                this.checkBox.CheckState = CheckState.Indeterminate;
                this.checkBox.Enabled = false;
                return;
            }
            if (C_DefaultDiagonal == null)
            {
                // Last capture: checkBoxPainted is left as it is, and hiding the CheckBox ends the
                // sequence.
                C_DefaultDiagonal = new Bitmap(checkBoxWidth, checkBoxWidth);
                Graphics grpScan = Graphics.FromImage(C_DefaultDiagonal);
                grpScan.CopyFromScreen(ptp.X, ptp.Y, 0, 0, new Size(checkBoxWidth, checkBoxWidth));
                grpScan.Dispose();
                this.checkBox.Visible = false;
            }
        }

        /// <summary>
        /// Liefert das Bild fuer das Matrixfeld.
        /// </summary>
        private Bitmap GetCheckBoxImage(int x, int y)
        {
            // Diagonal cells always show the diagonal image, whatever their value. Before the
            // captures finish this may return null, which OnPaint skips. Any exception while
            // reading the value falls back to the unchecked image.
            if (IsDiagonal && x == y) return C_DefaultDiagonal;
            try
            {
                return (Values[x][y]) ? C_DefaultChecked : C_DefaultUnChecked;
            }
            catch
            {
                return C_DefaultUnChecked;
            }
        }

        /// <summary>Offset der Matrix in X-Richtung</summary>
        private int xoffset() { return matrixOrigin.X + this.AutoScrollPosition.X; }
        /// <summary>Offset der Matrix in Y-Richtung</summary>
        private int yoffset() { return matrixOrigin.Y + this.AutoScrollPosition.Y; }

        private void RaiseCellChanged(int aRow, int aColumn, bool aValue)
        {
            // While suspended nothing is raised, but the caller has already applied the change.
            if (!IsSuspended)
            {
                if (CellChanged != null)
                {
                    CellChanged(this, new ValueBase(aRow, aColumn, aValue));
                }
            }
        }

        /// <summary>
        /// Liefert true, wenn die Aenderung abgebrochen werden soll.
        /// </summary>
        private bool RaiseCellChanging(int aRow, int aColumn, bool aValue)
        {
            // True cancels the change. Without a handler, or while suspended, the result is false
            // and the change goes ahead.
            if (!IsSuspended)
            {
                if (CellChanging != null)
                {
                    FlaggedValue e = new FlaggedValue(aRow, aColumn, aValue);
                    CellChanging(this, e);
                    return e.Locked;
                }
            }
            return false;
        }

        private void RaiseRowHeaderClick(MouseEventArgs e, int aRow)
        {
            if (!IsSuspended)
            {
                if (RowHeaderClick != null)
                {
                    // The event carries the mouse arguments, the row index and that row's label
                    // object.
                    RowHeaderClick(this, new MouseHitInfo(e, aRow, rows[aRow]));
                }
            }
        }

        private void RaiseColumnHeaderClick(MouseEventArgs e, int aColumn)
        {
            if (!IsSuspended)
            {
                if (ColumnHeaderClick != null)
                {
                    ColumnHeaderClick(this, new MouseHitInfo(e, aColumn, columns[aColumn]));
                }
            }
        }

        private bool HasContent
        {
            get
            {
                // Guards layout, alignment and painting: both header arrays must exist and hold at
                // least one entry.
                if (rows == null || columns == null) return false;

                return this.rows.Length > 0 && this.columns.Length > 0;
            }
        }

        /// <summary>
        /// Achtet auf die Ausrichtung der Matrix und
        /// ändert ihre Position.
        /// </summary>
        private void SetAutoscrollMinSize()
        {
            // Sets only matrixOrigin; AutoScrollMinSize itself is assigned in RecalculateLayout.
            // The content size is computed as there and placed within Width and Height by
            // ContentAlignment. Example: Width 444 and content width 200 with MiddleCenter give X
            // = 122.
            if (HasContent)
            {
                int oldx = widthrowheader;
                if (rowsCaptionSize.Width > 0)
                {
                    oldx += rowsCaptionSize.Width + spaceHeaderTitle;
                }

                int oldy = heightcolumnheader;
                if (columnsCaptionSize.Height > 0)
                {
                    oldy += columnsCaptionSize.Height + spaceHeaderTitle;
                }

                int newminsizex = oldx + Math.Max(columns.Length * EndToEnd, columnsCaptionSize.Width);
                int newminsizey = oldy + Math.Max(rows.Length * EndToEnd, rowsCaptionSize.Height);

                switch (contentAlignment)
                {                      
                    case ContentAlignment.TopLeft:
                        matrixOrigin = new Point(0, 0);
                        break;
                    case ContentAlignment.TopCenter:
                        matrixOrigin = new Point((this.Width - newminsizex) / 2, 0);
                        break;
                    case ContentAlignment.TopRight:
                        matrixOrigin = new Point(this.Width - newminsizex, 0);
                        break;
                    case ContentAlignment.MiddleLeft:
                        matrixOrigin = new Point(0, (this.Height - newminsizey) / 2);
                        break;
                    case ContentAlignment.MiddleCenter:
                        matrixOrigin = new Point((this.Width - newminsizex) / 2, (this.Height - newminsizey) / 2);
                        break;
                    case ContentAlignment.MiddleRight:
                        matrixOrigin = new Point(this.Width - newminsizex, (this.Height - newminsizey) / 2);
                        break;
                    case ContentAlignment.BottomLeft:
                        matrixOrigin = new Point(0, this.Height - newminsizey);
                        break;
                    case ContentAlignment.BottomCenter:
                        matrixOrigin = new Point((this.Width - newminsizex) / 2, this.Height - newminsizey);
                        break;
                    case ContentAlignment.BottomRight:
                        matrixOrigin = new Point(this.Width - newminsizex, this.Height - newminsizey);
                        break;
                }

                // Content larger than the control makes the origin negative; clamping it to 0
                // keeps the grid at the edge and leaves the rest to scrolling.
                matrixOrigin = new Point(Math.Max(0, matrixOrigin.X), Math.Max(0, matrixOrigin.Y));
            }
        }

        /// <summary>Full width of a checkbox in the matrix</summary>
        [Browsable(false)]
        private int EndToEnd { get { return checkBoxWidth + 2 * (small_gap + big_gap); } }

        /// <summary>
        /// Merkt sich das Feld unter der Maus und setzt den Cursor.
        /// </summary>
        private void SetFocusCell(int row, int column)
        {
            // Stores the hovered cell (-1 for none) and shows the hand cursor where a click has an
            // effect: an unchecked cell, any cell when no one-in rule is on, or a header when
            // toggling is on or its click event has a handler. Invalidate redraws the highlight on
            // every mouse move.
            focusRow = row;
            focusColumn = column;

            if (focusRow >= 0 && focusColumn >= 0 && (!GetCell(focusRow, focusColumn) || !oneInRow && !oneInColumn))
                this.Cursor = Cursors.Hand;
            else if (allowRowColToggle && (focusRow >= 0 || focusColumn >= 0))
                this.Cursor = Cursors.Hand;
            else if (RowHeaderClick != null && focusRow >= 0 && focusColumn < 0)
                this.Cursor = Cursors.Hand;
            else if (ColumnHeaderClick != null && focusColumn >= 0 && focusRow < 0)
                this.Cursor = Cursors.Hand;
            else
                this.Cursor = Cursors.Default;

            this.Invalidate();
        }

        /// <summary>
        /// Ermittelt aus der Mausposition das Matrixfeld { Zeile, Spalte }.
        /// { Zeile, -1 } bzw. { -1, Spalte } fuer die Ueberschriften, null sonst.
        /// </summary>
        private int[] GetMatrixPositionByScreenPosition(int aXPosition, int aYPosition)
        {
            // iStripCol and iStripRow are the mouse position relative to the cell grid's top-left
            // corner, after removing offsets, caption area and header size; negative values lie in
            // the header area.
            int HeaderWidth, HeaderHeight;
            HeaderWidth = (rowsCaptionSize.Width > 0) ? rowsCaptionSize.Width + spaceHeaderTitle : 0;
            HeaderHeight = (columnsCaptionSize.Height > 0) ? columnsCaptionSize.Height + spaceHeaderTitle : 0;
            int iStripCol = aXPosition - xoffset() - widthrowheader - HeaderWidth,
                iStripRow = aYPosition - yoffset() - heightcolumnheader - HeaderHeight;

            if (iStripCol >= 0 && iStripCol < columns.Length * EndToEnd
                && iStripRow >= 0 && iStripRow <= rows.Length * EndToEnd)
            {
                // The cell index comes from floor division by EndToEnd, but only the box itself
                // counts as a hit. Example with EndToEnd 23: iStripCol 50 gives column 2, whose
                // box covers 51 to 63. So 50 misses and, being right of the headers, returns null.
                int iCol = (int)System.Math.Floor(((double)iStripCol) / EndToEnd),
                    iRow = (int)System.Math.Floor(((double)iStripRow) / EndToEnd);

                // While IsDiagonal holds, diagonal cells are never hit, so they can be neither
                // clicked nor highlighted.
                if (!(IsDiagonal && iCol == iRow))
                {
                    if (iCol >= 0 && iRow >= 0 && iCol < columns.Length && iRow < rows.Length && CheckBoxRectangles[iRow, iCol].Contains(iStripCol + widthrowheader + HeaderWidth, iStripRow + heightcolumnheader + HeaderHeight))
                        return new int[] { iRow, iCol };
                }
            }
            // Zeilenueberschrift
            if (allowRowColToggle || RowHeaderClick != null)
            {
                // The x position must lie between the caption's left edge and the grid, and the
                // row comes from iStripRow. The tolerance of checkBoxWidth + small_gap around the
                // row centre is 16 with defaults, more than half the 23-pixel row, so in effect
                // the whole row band counts.
                if (iStripCol <= 0 && iStripCol >= -widthrowheader - HeaderWidth)
                {
                    int iRow = (int)System.Math.Floor(((double)iStripRow) / EndToEnd),
                    iMiddle = (int)System.Math.Round((((double)iRow) + 0.5) * EndToEnd);
                    if (iStripRow >= iMiddle - checkBoxWidth - small_gap && iStripRow <= iMiddle + checkBoxWidth + small_gap)
                        if (iRow >= 0 && iRow < rows.Length)
                            return new int[] { iRow, -1 };
                }
            }
            
            // Spaltenueberschrift
            if (allowRowColToggle || ColumnHeaderClick != null)
            {
                // Same test for the column header, which lies above the grid where iStripRow is
                // zero or negative.
                if (iStripRow <= 0 && iStripRow >= -heightcolumnheader - HeaderHeight)
                {
                    int iCol = (int)System.Math.Floor(((double)iStripCol) / EndToEnd),
                    iMiddle = (int)System.Math.Round((((double)iCol) + 0.5) * EndToEnd);
                    if (iStripCol >= iMiddle - checkBoxWidth - small_gap && iStripCol <= iMiddle + checkBoxWidth + small_gap)
                        if (iCol >= 0 && iCol < columns.Length)
                            return new int[] { -1, iCol };
                }
            }

            return null;
        }

        /// <summary>
        /// Sobald die interne CheckBox gezeichnet wurde, kann ihr Bild kopiert werden.
        /// </summary>
        private void checkBox_Paint(object sender, PaintEventArgs e)
        {
            // Sets the static flag SetUpCheckboxes waits for, and invalidates so the control's own
            // OnPaint comes round to take the next capture.
            checkBoxPainted = true;
            this.Invalidate();
        }
        #endregion

        #region "Constructor"
        /// <summary>
        /// Starts the capture CheckBox checked and enabled, the first of the three looks
        /// SetUpCheckboxes copies.
        /// </summary>
        public MatrixControl()
        {
            // Use double-buffering and do user painting
            SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
            this.InitializeComponent();
            // AutoScroll turns the AutoScrollMinSize from RecalculateLayout into scrollbars, and
            // AutoScrollPosition then enters xoffset and yoffset.
            this.AutoScroll = true;

            checkBox.Location = new System.Drawing.Point(0, 0);
            checkBox.Checked = true;
            checkBox.Enabled = true;
        }
        #endregion

        #region "Overrides"
        /// <summary>
        /// Paints highlights first, then the checkbox images over them, then the header texts and
        /// captions. While the captures are incomplete, each paint performs one capture step
        /// instead of highlighting, but images already captured and the texts are still drawn.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Once all images exist, the CheckBox is hidden on each paint.
            if (BitmapsReady)
                checkBox.Visible = false;

            if (!BitmapsReady)
            {
                SetUpCheckboxes();
            }
            else if (HasContent)
            {
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                #region "Zeichne Rahmen"
                if (DesignMode)
                {
                    // In the designer, a fixed cell (row 3, column 2) is highlighted as a preview
                    // when there are at least four rows and three columns; otherwise nothing is
                    // highlighted.
                    bool preview = columns.Length > 2 && Values.Count > 3;
                    focusRow = preview ? 3 : -1;
                    focusColumn = preview ? 2 : -1;
                }
                if (focusRow >= 0 && focusColumn >= 0)
                {
                    DrawRowCol(e.Graphics, focusRow, focusColumn, true, true);

                    if (StrictRelations)
                    {
                        // Previews what a click would change by asking for the dependents of the
                        // toggled value. Cells in the focus row up to the focus column, and in the
                        // focus column up to the focus row, already lie inside the band DrawRowCol
                        // filled, so they are skipped.
                        List<CellPosition> details = GetDependencies(focusRow, focusColumn, !values[focusRow][focusColumn]);
                        for (int n = 0; n < details.Count; n++)
                        {
                            bool cond = (details[n].Row == focusRow && details[n].Column <= focusColumn);
                            bool cond2 = (details[n].Column == focusColumn && details[n].Row <= focusRow); 
                            
                            if (!cond2 && !cond)
                            {
                                DrawCheckBox(e.Graphics, details[n].Row, details[n].Column);    
                            }
                        }
                    }
                    else if (IsDiagonal && focusRow != focusColumn)
                    {
                        // Without strict relations, the mirrored cell is the only other cell a
                        // click changes, so only it is marked.
                        DrawCheckBox(e.Graphics, focusColumn, focusRow);
                    }
                }
                else if (focusRow >= 0)
                {
                    // Zeilenueberschrift
                    if (allowRowColToggle)
                        DrawRowCol(e.Graphics, focusRow, Columns.Length - 1, true, false);
                    else if (RowHeaderClick != null)
                        DrawRowCol(e.Graphics, focusRow, -1, true, false);

                    // With header toggling the band above runs across the whole row, because a
                    // click sets all of it; with only a RowHeaderClick handler just the header is
                    // framed. In diagonal mode the mirrored column, except its diagonal cell, is
                    // marked too.
                    if (IsDiagonal)
                    {
                        for (int i = 0; i < Rows.Length; i++)
                        {
                            if (i != focusRow)
                                DrawCheckBox(e.Graphics, i, focusRow);
                        }
                    }
                }
                else if (focusColumn >= 0)
                {
                    // Spaltenueberschrift
                    if (allowRowColToggle)
                        DrawRowCol(e.Graphics, Rows.Length - 1, focusColumn, false, true);
                    else if (ColumnHeaderClick != null)
                        DrawRowCol(e.Graphics, -1, focusColumn, false, true);

                    // Column header counterpart: the band spans all rows when toggling is on, and
                    // in diagonal mode the mirrored row is marked.
                    if (IsDiagonal)
                    {
                        for (int i = 0; i < Columns.Length; i++)
                        {
                            if (i != focusColumn)
                                DrawCheckBox(e.Graphics, focusColumn, i);
                        }
                    }
                }
                #endregion
            }

            // Images and texts need only the header arrays, so they are drawn even before the
            // captures finish.
            if (rows == null || columns == null)
                return;

            #region "Zeichne die Checkbox-Bilder"
            for (int i = 0; i < rows.Length; i++)
            {
                for (int j = 0; j < columns.Length; j++)
                {
                    Bitmap bmp = GetCheckBoxImage(i, j);

                    if (bmp != null)
                    {
                        // The layout rectangle plus the current offsets; DrawImageUnscaled keeps
                        // the captured pixel size.
                        e.Graphics.DrawImageUnscaled(bmp, CheckBoxRectangles[i, j].X + xoffset(),
                            CheckBoxRectangles[i, j].Y + yoffset());
                    }
                }
            }
            #endregion

            #region "Zeichne die Matrix-Texte"
            using (Brush forebrush = new SolidBrush(this.ForeColor))
            {
                // Computed as in DrawRowCol and in hit-testing; these must agree with wc and wr
                // from RecalculateLayout, or the texts drift away from the cells.
                int HeaderWidth, HeaderHeight;
                HeaderWidth = (rowsCaptionSize.Width > 0) ? rowsCaptionSize.Width + spaceHeaderTitle : 0;
                HeaderHeight = (columnsCaptionSize.Height > 0) ? columnsCaptionSize.Height + spaceHeaderTitle : 0;

                for (int i = 0; i < rows.Length; i++)
                {
                    e.Graphics.ResetTransform();
                    // Each row label is anchored at the right edge of the row header area, at the
                    // vertical centre of its row, and drawn with StringFormatCenterCenter.
                    e.Graphics.TranslateTransform(widthrowheader + HeaderWidth + xoffset(),
                        (int)System.Math.Round(heightcolumnheader + HeaderHeight + yoffset() + ((double)i + 0.5) * this.EndToEnd));
                    e.Graphics.DrawString(rows[i].ToString(), this.Font, forebrush, 0, 0,
                        ALSAZO.GUI.Static.StringFormatCenterCenter);
                }
                for (int i = 0; i < columns.Length; i++)
                {
                    e.Graphics.ResetTransform();
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // Column labels are anchored at the bottom of the column header area, at the
                    // centre of their column, then rotated by 270 degrees so they run upwards;
                    // this is why their width was measured as header height.
                    e.Graphics.TranslateTransform((int)System.Math.Round(widthrowheader + HeaderWidth + xoffset() + ((double)i + 0.5) * this.EndToEnd),
                        heightcolumnheader + HeaderHeight + yoffset());
                    e.Graphics.RotateTransform(270);
                    e.Graphics.DrawString(columns[i].ToString(), this.Font, forebrush, 0, 0,
                        ALSAZO.GUI.Static.StringFormatLeftCenter);
                }
                e.Graphics.ResetTransform();
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // ColumnsCaption is anchored at the grid's left edge and at the top offset, above
                // the column headers.
                e.Graphics.TranslateTransform((int)System.Math.Round(0d + widthrowheader + HeaderWidth + xoffset()),
                    yoffset());
                e.Graphics.DrawString(ColumnsCaption, CaptionFont,
                    forebrush, 0, 0, ALSAZO.GUI.Static.StringFormatCenterTop);

                e.Graphics.ResetTransform();
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // RowsCaption is rotated like the column labels and anchored at the bottom of the
                // header band on the far left, which matches the swapped size from
                // RecalculateLayout.
                e.Graphics.TranslateTransform(xoffset(),
                    yoffset() + HeaderHeight + heightcolumnheader);
                e.Graphics.RotateTransform(270);
                e.Graphics.DrawString(RowsCaption, CaptionFont,
                    forebrush, 0, 0, ALSAZO.GUI.Static.StringFormatLeftTop); 
            }
            #endregion
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears the focus so no highlight remains once the mouse has left.
            SetFocusCell(-1, -1);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            int[] iArr = GetMatrixPositionByScreenPosition(e.X, e.Y);

            // Both a miss and a diagonal cell clear the focus.
            if (iArr != null)
            {
                SetFocusCell(iArr[0], iArr[1]);
            }
            else
            {
                SetFocusCell(-1, -1);
            }
        }

        protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseClick(e);

            int[] iArr = GetMatrixPositionByScreenPosition(e.X, e.Y);
            // Header click events fire first, for any button, even when the control then toggles
            // the row or column.
            if (iArr != null && (iArr[0] < 0 || iArr[1] < 0))
            {
                if (iArr[0] < 0) RaiseColumnHeaderClick(e, iArr[1]);
                else RaiseRowHeaderClick(e, iArr[0]);
            }

            // Only left and right buttons go further; misses end here.
            if ((iArr == null)
                || (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right))
                return;

            // With a one-in rule, only a left click on an unchecked cell does anything, and
            // headers only raise their click events. Only the clicked cell's veto is asked. The
            // other cells in its row or column are cleared without events, and CellChanged is
            // raised once, for the new cell. Diagonal mirroring and StrictRelations do not apply
            // here.
            if (this.oneInColumn || this.oneInRow)
            {
                if (iArr[0] < 0 || iArr[1] < 0 || e.Button != MouseButtons.Left
                    || this.GetCell(iArr[0], iArr[1]) || this.RaiseCellChanging(iArr[0], iArr[1], true))
                {
                    return;
                }
                if (this.oneInRow)
                {
                    for (int w = 0; w < this.columns.Length; w++)
                    {
                        values[iArr[0]][w] = false;
                    }
                }
                else
                {
                    for (int w = 0; w < this.rows.Length; w++)
                    {
                        values[w][iArr[1]] = false;
                    }
                }
                values[iArr[0]][iArr[1]] = true;
                this.RaiseCellChanged(iArr[0], iArr[1], true);
                return;
            }

            if (iArr[0] >= 0 && iArr[1] >= 0)
            {                   
                // A left click toggles through SetCell with all its mirroring and events; a right
                // click on a cell does nothing.
                if (e.Button == MouseButtons.Left)
                {
                    SetCell(iArr[0], iArr[1], !GetCell(iArr[0], iArr[1]));
                }
                return;
            }

            if (iArr[0] >= 0)
            {
                // A right click clears the row. A left click checks the whole row unless every
                // cell is already checked, in which case it clears the row. Each cell, the
                // diagonal one included, goes through SetCell, so mirrors, dependents, vetoes and
                // events apply per cell.
                bool bShouldCheck = true;
                
                if (e.Button == MouseButtons.Right)
                {
                    bShouldCheck = false;
                }               
                else if (e.Button == MouseButtons.Left)
                {
                    int iCheckedSum = 0;
                    for (int i = 0; i < Columns.Length; i++)
                    {
                        if (values[iArr[0]][i]) iCheckedSum++;
                    }
                    bShouldCheck = (iCheckedSum != Columns.Length);
                }

                for (int spal = 0; spal < Columns.Length; spal++)
                {
                    SetCell(iArr[0], spal, bShouldCheck);
                }
                return;
            }

            if (iArr[1] >= 0)
            {
                bool bShouldCheck = true;
                
                if (e.Button == MouseButtons.Right)
                {
                    bShouldCheck = false;
                }
                else if (e.Button == MouseButtons.Left)
                {
                    int iCheckedSum = 0;
                    for (int i = 0; i < Rows.Length; i++)
                    {
                        // Adds 1 for each checked cell and subtracts 1 for each unchecked one, so
                        // the sum equals Rows.Length only when all are checked. Example: 4 rows
                        // with 3 checked give 3 - 1 = 2, so the column gets checked.
                        iCheckedSum += values[i][iArr[1]] ? 1 : -1;
                    }
                    bShouldCheck = (iCheckedSum != Rows.Length);
                }

                for (int row = 0; row < Rows.Length; row++)
                {
                    SetCell(row, iArr[1], bShouldCheck);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Only the alignment origin depends on the control size; the cell rectangles stay as
            // they are.
            base.OnResize(e);
            SuspendLayout();
            SetAutoscrollMinSize();
            ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // The captured bitmaps are static and are left alone here; other instances may still
            // draw them.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Creates the 14x14 capture CheckBox at the origin and wires its Paint event to
        /// checkBox_Paint, which drives the capture sequence.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // checkBox
            // 
            this.checkBox.Location = new System.Drawing.Point(0, 0);
            this.checkBox.Name = "checkBox";
            this.checkBox.Size = new System.Drawing.Size(14, 14);
            this.checkBox.TabIndex = 0;
            this.checkBox.UseVisualStyleBackColor = true;
            this.checkBox.Paint +=
                new System.Windows.Forms.PaintEventHandler(this.checkBox_Paint);
            // 
            // SynchronizationMatrix
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.checkBox);
            this.Name = "SynchronizationMatrix";
            this.Size = new System.Drawing.Size(444, 329);
            this.ResumeLayout(false);
        }

        #region "Felder"
        /// <summary>Ueberschriftenbreite (Zeilen) und -hoehe (Spalten)</summary>
        private int widthrowheader = -1, heightcolumnheader = -1;

        /// <summary>Groesse der (gedrehten) RowsCaption und der ColumnsCaption</summary>
        private Size rowsCaptionSize = Size.Empty, columnsCaptionSize = Size.Empty;

        /// <summary>width of one checkbox</summary>
        private int checkBoxWidth = 13;

        /// <summary>Feld unter der Maus</summary>
        private int focusRow = -1, focusColumn = -1;

        /// <summary>
        /// isDiagonal and strictRelations default to true but take effect only through their
        /// getters, which require a square matrix.
        /// </summary>
        private bool isDiagonal = true, strictRelations = true, oneInRow, oneInColumn;

        private bool allowRowColToggle = true;

        /// <summary>
        /// Nesting depth of Suspend; any non-zero value stops events from being raised.
        /// </summary>
        private int suspendCount;

        private ContentAlignment contentAlignment = ContentAlignment.MiddleCenter;
        /// <summary>Verschiebung der Matrix durch die Ausrichtung.</summary>
        private Point matrixOrigin = Point.Empty;

        private int big_gap = 2, small_gap = 3;

        private string columnsCaption = "", rowsCaption = "";

        private int spaceHeaderTitle = 2;

        private Font captionFont;

        private System.ComponentModel.IContainer components;

        private CheckBox checkBox;
        #endregion

        /// <summary>
        /// Cell address returned by GetDependencies: Row indexes the outer list of values, Column
        /// the inner one.
        /// </summary>
        private class CellPosition
        {
            internal int Row, Column;

            internal CellPosition(int _row, int _column)
            {
                Row = _row;
                Column = _column;
            }
        }
    }
}
