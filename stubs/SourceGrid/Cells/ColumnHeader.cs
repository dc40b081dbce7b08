// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid.Cells.ColumnHeader, a header cell: in the header row its text heads the column.
namespace SourceGrid.Cells
{
    public class ColumnHeader : Cell
    {
        public ColumnHeader(string text)
            : base(text, (Editors.EditorBase)null)
        {
        }
    }
}
