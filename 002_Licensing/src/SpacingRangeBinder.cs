/*
 * Turns the bounds from IBoundsProvider into index ranges on IMeterValues. X is divided by the
 * cell height and Y by the cell width, and both cell sizes are copied into the matching spacings.
 * The ranges are recomputed on every cell-size or bounds change and once in the constructor.
 */
using Export=System.ComponentModel.Composition.ExportAttribute;
namespace Licensing{[Export]internal class SpacingRangeBinder:IGridRangeBinder{
private readonly IPositionPair cellSize; private readonly IBoundsProvider boundsProvider; private readonly IMeterValues meterValues;
public SpacingRangeBinder(IPositionPair cellSize,IBoundsProvider boundsProvider,IMeterValues meterValues){
this.cellSize=cellSize; this.cellSize.HeightChanged+=this.UpdateRanges; this.cellSize.WidthChanged+=this.UpdateRanges;
this.boundsProvider=boundsProvider; this.boundsProvider.Bounds.Changed+=this.UpdateRanges;
this.meterValues=meterValues; this.UpdateRanges(); }
private void UpdateRanges(){ this.meterValues.HorizontalSpacing=this.cellSize.CellHeight; this.meterValues.VerticalSpacing=this.cellSize.CellWidth;
// Floor and ceiling widen the range to whole cells. Example: Min.X -2.5, Max.X 7.1 and CellHeight
// 2 give floor(-1.25)=-2 and ceil(3.55)=4, so the range is -2..4.
int horizontalMin=(int)System.Math.Floor(this.boundsProvider.Bounds.Min.X/this.cellSize.CellHeight); int horizontalMax=(int)System.Math.Ceiling(this.boundsProvider.Bounds.Max.X/this.cellSize.CellHeight);
// When the new minimum lies above the current maximum, the maximum is raised first so the minimum
// setter's check passes. Otherwise the minimum goes first, which keeps the order valid when the
// range moves down.
if(horizontalMin>this.meterValues.HorizontalRequiredMax){ this.meterValues.HorizontalRequiredMax=horizontalMax; this.meterValues.HorizontalRequiredMin=horizontalMin; }
else{ this.meterValues.HorizontalRequiredMin=horizontalMin; this.meterValues.HorizontalRequiredMax=horizontalMax; }
// The vertical range follows the same rule, using the Y bounds and the cell width.
int verticalMin=(int)System.Math.Floor(this.boundsProvider.Bounds.Min.Y/this.cellSize.CellWidth); int verticalMax=(int)System.Math.Ceiling(this.boundsProvider.Bounds.Max.Y/this.cellSize.CellWidth);
if(verticalMin>this.meterValues.VerticalRequiredMax){ this.meterValues.VerticalRequiredMax=verticalMax; this.meterValues.VerticalRequiredMin=verticalMin; }
else{ this.meterValues.VerticalRequiredMin=verticalMin; this.meterValues.VerticalRequiredMax=verticalMax; } }
}}
