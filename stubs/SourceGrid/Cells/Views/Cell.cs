// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid.Cells.Views.Cell, how a cell is drawn: its background and text alignment.
using System;
using System.Windows.Forms;
using DevAge.Drawing.VisualElements;

namespace SourceGrid.Cells.Views
{
    public class Cell
    {
        public DevAge.Drawing.ContentAlignment TextAlignment { get; set; } = DevAge.Drawing.ContentAlignment.MiddleLeft;

        public IVisualElement Background { get; set; }

        /// <summary>Called before the cell is drawn, to set up the view for that cell.</summary>
        protected virtual void PrepareView(CellContext context)
        {
        }

        internal void Apply(CellContext context, DataGridViewCellStyle style)
        {
            PrepareView(context);
            style.Alignment = (DataGridViewContentAlignment)Enum.Parse(typeof(DataGridViewContentAlignment), TextAlignment.ToString());
            BackgroundSolid solid = Background as BackgroundSolid;
            if (solid != null)
            {
                style.BackColor = solid.BackColor;
            }
        }
    }
}
