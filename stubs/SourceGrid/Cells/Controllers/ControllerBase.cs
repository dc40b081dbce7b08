// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid.Cells.Controllers.ControllerBase, told when an edit of its cell ends.
using System;

namespace SourceGrid.Cells.Controllers
{
    public class ControllerBase
    {
        public virtual void OnEditEnded(CellContext sender, EventArgs e)
        {
        }
    }
}
