// Part of the SourceGrid 4 stand-in (see ../SourceGrid/Grid.cs): DevAge.Drawing.ContentAlignment, where a cell's text sits.
namespace DevAge.Drawing
{
    public enum ContentAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }
}
