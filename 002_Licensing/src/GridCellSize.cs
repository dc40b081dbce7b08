/*
 * Holds one cell width and one cell height, both starting at 1. A setter returns early when the
 * value is unchanged, rejects zero or negative values with ArgumentException, and raises
 * HeightChanged or WidthChanged only after the new value is stored.
 */
using Export=System.ComponentModel.Composition.ExportAttribute;
namespace Licensing{[Export]internal class GridCellSize:IPositionPair{
private double cellWidth=1; private double cellHeight=1; private System.Action heightChanged; private System.Action widthChanged;
/// <summary>
/// The equality check comes first, so assigning the current value raises no event.
/// </summary>
public double CellWidth { get { return this.cellWidth; } set { if(this.cellWidth==value) return;
	if(value<=0) throw new System.ArgumentException(); this.cellWidth=value; this.OnWidthChanged(); } }
public double CellHeight { get { return this.cellHeight; } set { if(this.cellHeight==value) return;
	if(value<=0) throw new System.ArgumentException(); this.cellHeight=value; this.OnHeightChanged(); } }
/// <summary>
/// The delegate is copied to a local before the null check, so removing a handler between the check
/// and the call cannot leave a null delegate to invoke.
/// </summary>
private void OnHeightChanged(){ System.Action handler=this.heightChanged; if(handler!=null) handler(); }
private void OnWidthChanged(){ System.Action handler=this.widthChanged; if(handler!=null) handler(); }
public event System.Action HeightChanged { add { this.heightChanged=(System.Action)System.Delegate.Combine(this.heightChanged,value); }
	remove { this.heightChanged=(System.Action)System.Delegate.Remove(this.heightChanged,value); } }
public event System.Action WidthChanged { add { this.widthChanged=(System.Action)System.Delegate.Combine(this.widthChanged,value); }
	remove { this.widthChanged=(System.Action)System.Delegate.Remove(this.widthChanged,value); } }
}}
