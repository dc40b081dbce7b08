// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid's GridSelectionMode, mapped on DataGridView's selection modes.
namespace SourceGrid
{
    public enum GridSelectionMode { Cell, Row, Column }
}
