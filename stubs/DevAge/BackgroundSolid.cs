// Part of the SourceGrid 4 stand-in (see ../SourceGrid/Grid.cs): DevAge.Drawing.VisualElements.BackgroundSolid, a cell background of one colour.
using System.Drawing;

namespace DevAge.Drawing.VisualElements
{
    public class BackgroundSolid : IVisualElement
    {
        public BackgroundSolid(Color backColor)
        {
            BackColor = backColor;
        }

        public Color BackColor { get; }
    }
}
