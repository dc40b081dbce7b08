// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid.Cells.Controllers.Unselectable: its cell takes no focus and no edit (Grid passes the focus on).
namespace SourceGrid.Cells.Controllers
{
    public class Unselectable : ControllerBase
    {
    }
}
