// Part of the SourceGrid 4 stand-in (see ../SourceGrid/Grid.cs): DevAge.Drawing.VisualElements.IVisualElement, a drawn part of a cell (here its background).
namespace DevAge.Drawing.VisualElements
{
    public interface IVisualElement
    {
    }
}
