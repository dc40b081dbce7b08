/*
 * Keeps a rectangular grid of GridLayer elements whose index ranges follow the required minimums
 * and maximums published by IMeterValues. Rows cover the horizontal range, and each row holds one
 * element per column of the vertical range. The element at row r and column c sits at
 * (HorizontalSpacing*r, VerticalSpacing*c). A change to one bound adds or removes only the rows or
 * columns at that edge and reports just those elements. The grid is rebuilt only when the new
 * range no longer overlaps the built one. Growth past MaxElements is refused, and spacing changes
 * only move existing elements.
 */
using ElementRow=System.Collections.Generic.LinkedList<s4dtg.IChartElement>;
using System.Linq;
using s4dtg;
namespace Licensing{internal class GridItemLayout:s4dtd.VisualBase{
/// <summary>
/// Cap on the total number of elements, tracked in elementCount. The outer list holds rows in
/// ascending horizontal index.
/// </summary>
private const uint MaxElements=10000; private readonly s4dti.ThemeManager themeManager; private readonly System.Collections.Generic.LinkedList<ElementRow> rows=new System.Collections.Generic.LinkedList<ElementRow>();
/// <summary>
/// The four min and max fields describe the range actually built. They can lag behind meterValues
/// when a growth step was refused.
/// </summary>
private readonly IMeterValues meterValues; private readonly int dimension; private int horizontalMin; private int horizontalMax; private int verticalMin; private int verticalMax; private int elementCount;
public GridItemLayout(s4dti.ThemeManager themeManager,IMeterValues meterValues,IIntMap intMap){
Validation.ArgumentGuard.ThrowIfNull(themeManager); Validation.ArgumentGuard.ThrowIfNull(meterValues); Validation.ArgumentGuard.ThrowIfNull(intMap);
this.themeManager=themeManager; this.dimension=intMap.Dimension200; this.meterValues=meterValues;
this.meterValues.HorizontalRequiredMinChanged+=this.OnHorizontalMinChanged; this.meterValues.HorizontalRequiredMaxChanged+=this.OnHorizontalMaxChanged; this.meterValues.VerticalRequiredMinChanged+=this.OnVerticalMinChanged; this.meterValues.VerticalRequiredMaxChanged+=this.OnVerticalMaxChanged;
this.meterValues.HorizontalSpacingChanged+=this.UpdatePositions; this.meterValues.VerticalSpacingChanged+=this.UpdatePositions;
this.InitializeGrid(); }
/// <summary>
/// A new flattened list is built on every call, row by row. Changing the returned list does not
/// change the grid.
/// </summary>
public override System.Collections.Generic.ICollection<IChartElement> Children { get { return this.rows.SelectMany(row=>row).ToList(); } }
private void InitializeGrid(){
this.horizontalMin=this.meterValues.HorizontalRequiredMin; this.horizontalMax=this.meterValues.HorizontalRequiredMax; this.verticalMin=this.meterValues.VerticalRequiredMin; this.verticalMax=this.meterValues.VerticalRequiredMax;
// Example: ranges 0..99 by 0..99 give 100*100=10000, which is within MaxElements and is built in
// full. Ranges 0..100 by 0..99 give 10100, so the grid falls back to ranges 0..1 by 0..1, which is
// four elements.
if(this.VerticalCount()*this.HorizontalCount()<=MaxElements){ this.AppendRows(this.meterValues.HorizontalRequiredMin,this.meterValues.HorizontalRequiredMax); return; }
this.horizontalMin=0; this.horizontalMax=1; this.verticalMin=0; this.verticalMax=1;
this.AppendRows(0,1);
}
private void ResetGrid(){
// Removal is reported for every current element before the lists are cleared and the count is
// zeroed. InitializeGrid then rebuilds from the current required ranges.
this.OnChildrenRemoved(this.Children); this.rows.Clear(); this.elementCount=0; this.InitializeGrid(); this.OnChildrenAdded(this.Children); }
/// <summary>
/// Row and column indices start from the required minimums, so each element's position is
/// recomputed from its index and the new spacing.
/// </summary>
private void UpdatePositions(){ int row=this.meterValues.HorizontalRequiredMin; foreach(ElementRow elements in this.rows){ int column=this.meterValues.VerticalRequiredMin;
	foreach(IChartElement element in elements){ ((GridLayer)element).MoveOrigin(this.meterValues.HorizontalSpacing*row,this.meterValues.VerticalSpacing*column); column++; }
	row++; } }
private void OnVerticalMinChanged(){
// A positive delta means the minimum moved down and columns are added in front. Example: built
// minimum 5, new minimum 3 gives delta 2, so columns 3..4 are prepended to every row. A new
// minimum of 7 drops two columns, unless 7 exceeds the built maximum, which forces a reset.
int delta=this.verticalMin-this.meterValues.VerticalRequiredMin;
if(delta<0){
	if(this.meterValues.VerticalRequiredMin>this.verticalMax){ this.ResetGrid(); return; } this.RemoveFirstColumns(-delta); }
if(delta>0){
	// A refused growth returns before verticalMin is updated, so the field still describes the
	// built range.
	int added=delta*this.HorizontalCount(); if(this.elementCount+added>MaxElements) return;
	this.PrependColumns(this.meterValues.VerticalRequiredMin,this.verticalMin-1); }
this.verticalMin=this.meterValues.VerticalRequiredMin; }
private void OnVerticalMaxChanged(){
// Mirrors the minimum handler. Example: built maximum 4, new maximum 6 appends columns 5..6. A new
// maximum below the built minimum resets the grid.
int delta=this.meterValues.VerticalRequiredMax-this.verticalMax;
if(delta>0){
	int added=delta*this.HorizontalCount(); if(this.elementCount+added>MaxElements) return;
	this.AppendColumns(this.verticalMax+1,this.meterValues.VerticalRequiredMax); }
if(delta<0){
	if(this.meterValues.VerticalRequiredMax<this.verticalMin){ this.ResetGrid(); return; } this.RemoveLastColumns(-delta); }
this.verticalMax=this.meterValues.VerticalRequiredMax; }
private void OnHorizontalMinChanged(){
// Example: built minimum 4, new minimum 1 gives delta 3, so rows 1..3 are prepended, ending just
// before the old minimum.
int delta=this.horizontalMin-this.meterValues.HorizontalRequiredMin;
if(delta>0){
	int added=delta*this.VerticalCount(); if(this.elementCount+added>MaxElements) return;
	this.PrependRows(this.meterValues.HorizontalRequiredMin,this.meterValues.HorizontalRequiredMin+delta-1); }
if(delta<0){
	if(this.meterValues.HorizontalRequiredMin>this.horizontalMax){ this.ResetGrid(); return; } this.RemoveFirstRows(-delta); }
this.horizontalMin=this.meterValues.HorizontalRequiredMin; }
private void OnHorizontalMaxChanged(){
int delta=this.meterValues.HorizontalRequiredMax-this.horizontalMax;
if(delta>0){
	int added=delta*this.VerticalCount(); if(this.elementCount+added>MaxElements) return;
	// The last row appended, horizontalMax+delta, equals the new required maximum.
	this.AppendRows(this.horizontalMax+1,this.horizontalMax+delta); }
if(delta<0){
	if(this.meterValues.HorizontalRequiredMax<this.horizontalMin){ this.ResetGrid(); return; } this.RemoveLastRows(-delta); }
this.horizontalMax=this.meterValues.HorizontalRequiredMax; }
/// <summary>
/// Both counts are inclusive. Example: min 2 and max 5 give 4.
/// </summary>
private int VerticalCount(){ return this.verticalMax-this.verticalMin+1; }
private int HorizontalCount(){ return this.horizontalMax-this.horizontalMin+1; }
/// <summary>
/// Each new row gets one element for every column in the current vertical range. A single
/// notification covers all the rows added.
/// </summary>
private void AppendRows(int first,int last){
System.Collections.Generic.List<IChartElement> added=new System.Collections.Generic.List<IChartElement>();
for(int row=first;row<=last;row++){
	ElementRow elements=new ElementRow();
	for(int column=this.verticalMin;column<=this.verticalMax;column++){
		elements.AddLast(new GridLayer(this.themeManager,this.dimension,this.meterValues.HorizontalSpacing*row,this.meterValues.VerticalSpacing*column)); this.elementCount++; }
	this.rows.AddLast(elements); added.AddRange(elements); }
this.OnChildrenAdded(added);
}
private void RemoveLastRows(int count){
System.Collections.Generic.List<IChartElement> removed=new System.Collections.Generic.List<IChartElement>();
// Callers pass counts smaller than the built row count, because a range lying wholly outside the
// built one resets the grid instead.
for(int index=0;index<count;index++){ removed.AddRange(this.rows.Last().ToList()); this.rows.RemoveLast(); }
this.elementCount-=removed.Count;
this.OnChildrenRemoved(removed);
}
private void PrependRows(int first,int last){
System.Collections.Generic.List<IChartElement> added=new System.Collections.Generic.List<IChartElement>();
// Rows are built from last down to first, and each is inserted at the front, so they end up in
// ascending order ahead of the existing rows.
for(int row=last;row>=first;row--){
	ElementRow elements=new ElementRow();
	// Callers already check the capacity. This per-element check also stops a row early once
	// elementCount reaches MaxElements, leaving that row shorter than the column range.
	for(int column=this.verticalMin;column<=this.verticalMax;column++){ if(this.elementCount>=MaxElements) break;
		elements.AddLast(new GridLayer(this.themeManager,this.dimension,this.meterValues.HorizontalSpacing*row,this.meterValues.VerticalSpacing*column)); this.elementCount++; }
	this.rows.AddFirst(elements); added.AddRange(elements); }
this.OnChildrenAdded(added);
}
private void RemoveFirstRows(int count){
System.Collections.Generic.List<IChartElement> removed=new System.Collections.Generic.List<IChartElement>();
for(int index=0;index<count;index++){ removed.AddRange(this.rows.First().ToList()); this.rows.RemoveFirst(); }
this.elementCount-=removed.Count;
this.OnChildrenRemoved(removed);
}
private void AppendColumns(int first,int last){
System.Collections.Generic.List<IChartElement> added=new System.Collections.Generic.List<IChartElement>();
// Row positions are counted from HorizontalRequiredMin and advance once per existing row.
int row=this.meterValues.HorizontalRequiredMin;
foreach(ElementRow elements in this.rows){
	for(int column=first;column<=last;column++){ if(this.elementCount>=MaxElements) break;
		IChartElement element=new GridLayer(this.themeManager,this.dimension,this.meterValues.HorizontalSpacing*row,this.meterValues.VerticalSpacing*column);
		elements.AddLast(element); added.Add(element); this.elementCount++; }
	row++; }
this.OnChildrenAdded(added);
}
private void RemoveLastColumns(int count){
System.Collections.Generic.List<IChartElement> removed=new System.Collections.Generic.List<IChartElement>(); ElementRow current;
foreach(ElementRow elements in this.rows){
	current=elements;
	// The same number of trailing elements is removed from every row, keeping the rows equal in
	// length.
	for(int index=0;index<count;index++){ removed.Add(current.Last()); current.RemoveLast(); } }
this.elementCount-=removed.Count;
this.OnChildrenRemoved(removed);
}
private void PrependColumns(int first,int last){
System.Collections.Generic.List<IChartElement> added=new System.Collections.Generic.List<IChartElement>();
int row=this.meterValues.HorizontalRequiredMin;
foreach(ElementRow elements in this.rows){
	// Columns are created from last down to first and each is inserted at the front, so every row
	// stays in ascending column order.
	for(int column=last;column>=first;column--){ if(this.elementCount>=MaxElements) break;
		IChartElement element=new GridLayer(this.themeManager,this.dimension,this.meterValues.HorizontalSpacing*row,this.meterValues.VerticalSpacing*column);
		elements.AddFirst(element); added.Add(element); this.elementCount++; }
	row++; }
this.OnChildrenAdded(added);
}
private void RemoveFirstColumns(int count){
System.Collections.Generic.List<IChartElement> removed=new System.Collections.Generic.List<IChartElement>(); ElementRow current;
foreach(ElementRow elements in this.rows){
	current=elements;
	// Removes the same number of leading elements from every row. The count is then reduced by the
	// total removed.
	for(int index=0;index<count;index++){ removed.Add(current.First()); current.RemoveFirst(); } }
this.elementCount-=removed.Count;
this.OnChildrenRemoved(removed);
}
}}
