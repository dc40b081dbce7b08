// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid's CellOptimizeMode, which only tunes its drawing.
namespace SourceGrid
{
    public enum CellOptimizeMode { Default, ForRows, ForColumns }
}
