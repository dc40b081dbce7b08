/*
 * Picks the single chart element shown as this visual's child from the reader's grid type. Linear
 * shows a layer from modeProvider, Logarithmic shows a layout from groupProvider, and Polar shows
 * nothing. It also follows the reader's auto-size mode. Fit enables the step control. Fixed
 * disables it and copies the reader's distance and spacing into cell height and width. The
 * constructor subscribes to the reader's events and then runs each update once, so the state
 * matches the reader before any event fires.
 */
using System;
namespace Licensing{internal class GridContentProvider:s4dtd.VisualBase{
private readonly ISensorReader reader; private readonly IStepControl stepControl; private readonly IPositionPair cellSize; private readonly IModeProvider modeProvider; private readonly IGroupProvider groupProvider;
private IGridRangeBinder rangeBinder; private readonly System.Collections.Generic.List<s4dtg.IChartElement> items=new System.Collections.Generic.List<s4dtg.IChartElement>();
public GridContentProvider(ISensorReader reader,IStepControl stepControl,IPositionPair cellSize,IGridRangeBinder rangeBinder,IModeProvider modeProvider,IGroupProvider groupProvider){
Validation.ArgumentGuard.ThrowIfNull(reader); Validation.ArgumentGuard.ThrowIfNull(stepControl); Validation.ArgumentGuard.ThrowIfNull(cellSize); Validation.ArgumentGuard.ThrowIfNull(rangeBinder); Validation.ArgumentGuard.ThrowIfNull(modeProvider); Validation.ArgumentGuard.ThrowIfNull(groupProvider);
this.reader=reader; this.reader.GridSideChanged+=this.UpdateGridType; this.reader.GridAutoSizeChanged+=this.OnAutoSizeChanged;
this.reader.GridDistanceChanged+=this.ApplyDistance; this.reader.GridSpacingChanged+=this.ApplySpacing;
this.stepControl=stepControl; this.cellSize=cellSize; this.rangeBinder=rangeBinder;
this.modeProvider=modeProvider; this.groupProvider=groupProvider;
// Spacing mode is set before spacing is applied. Only then is the child built, so a layout created
// here already sees the fixed cell size.
this.UpdateSpacingMode(); this.ApplyFixedSpacing(); this.UpdateGridType(); }
public override System.Collections.Generic.ICollection<s4dtg.IChartElement> Children { get { return this.items; } }
private void UpdateGridType(){
switch(this.reader.GridType){
	// Each switch replaces the previous child entirely. An unknown grid type throws instead of
	// leaving the old child in place.
	case SensorState.Linear: this.ShowElement(this.modeProvider.CreateLayer()); break; case SensorState.Logarithmic: this.ShowElement(this.groupProvider.CreateLayout()); break; case SensorState.Polar: this.ClearElements(); break;
	default: throw new Exception("Unsupported Gridtype"); } }
private void UpdateSpacingMode(){
switch(this.reader.GridAutoSize){ case SensorMode.Fit: this.stepControl.Enable(); break;
	case SensorMode.Fixed: this.stepControl.Disable(); break; default: throw new Exception("Unknown spaing mode"); } }
/// <summary>
/// Switching into Fixed copies the reader's current distance and spacing at once. Switching into
/// Fit leaves the cell size as it was.
/// </summary>
private void OnAutoSizeChanged(){ this.UpdateSpacingMode(); this.ApplyFixedSpacing(); }
private void ShowElement(s4dtg.IChartElement element){
// Removal of the old child is reported before the list is cleared. Addition of the new child is
// reported after it is inserted, so listeners see the old element go before the new one arrives.
this.OnChildrenRemoved(this.items); this.items.Clear(); this.items.Add(element); this.OnChildrenAdded(this.items);
}
private void ClearElements(){
this.OnChildrenRemoved(this.items); this.items.Clear();
}
private void ApplyFixedSpacing(){ this.ApplyDistance(); this.ApplySpacing(); }
/// <summary>
/// In Fixed mode, a distance of zero or less makes the CellHeight setter throw, and the exception
/// leaves this event handler.
/// </summary>
private void ApplyDistance(){ if(this.reader.GridAutoSize==SensorMode.Fixed) this.cellSize.CellHeight=this.reader.GridDistance; }
private void ApplySpacing(){ if(this.reader.GridAutoSize==SensorMode.Fixed) this.cellSize.CellWidth=this.reader.GridSpacing; }
}}
