/*
 * Holds the spacing in each direction and an inclusive required index range for the horizontal and
 * vertical axes. Spacing starts at 1 and each range at 0..0. Each setter validates the value and
 * then raises that property's own event only when the value actually changes. Spacings must be
 * positive. A minimum may not exceed the current maximum, and a maximum may not fall below the
 * current minimum. Because each bound is checked against the other's current value, a caller
 * moving a whole range must set the bounds in an order that never crosses them.
 */
using Export=System.ComponentModel.Composition.ExportAttribute;
namespace Licensing{[Export]internal class GridSpacingSettings:IMeterValues{
private double verticalSpacing; private double horizontalSpacing; private int verticalRequiredMin; private int verticalRequiredMax; private int horizontalRequiredMin; private int horizontalRequiredMax;
public GridSpacingSettings(){verticalSpacing=1; horizontalSpacing=1; verticalRequiredMin=0; verticalRequiredMax=0; horizontalRequiredMin=0; horizontalRequiredMax=0; }
/// <summary>
/// Validation runs before the equality check, so a zero or negative spacing always throws.
/// </summary>
public double VerticalSpacing { get { return this.verticalSpacing; } set { if(value<=0) throw new System.ArgumentException("VerticalSpacing must be positive.");
	if(value!=this.verticalSpacing){ this.verticalSpacing=value; this.OnVerticalSpacingChanged(); } } }
public double HorizontalSpacing { get { return this.horizontalSpacing; } set { if(value<=0) throw new System.ArgumentException("HorizontalSpacing must be positive.");
	if(value!=this.horizontalSpacing){ this.horizontalSpacing=value; this.OnHorizontalSpacingChanged(); } } }
/// <summary>
/// Example: with range 0..0, setting the minimum to 5 throws. Setting the maximum to 8 first and
/// then the minimum to 5 succeeds.
/// </summary>
public int VerticalRequiredMin { get { return this.verticalRequiredMin; } set { if(value>this.verticalRequiredMax) throw new System.ArgumentException("VerticalRequiredMin must not be greater than VerticalRequiredMax.");
	if(value!=this.verticalRequiredMin){ this.verticalRequiredMin=value; this.OnVerticalRequiredMinChanged(); } } }
public int VerticalRequiredMax { get { return this.verticalRequiredMax; } set { if(value<this.verticalRequiredMin) throw new System.ArgumentException("VerticalRequiredMax must not be smaller than VerticalRequiredMin.");
	if(value!=this.verticalRequiredMax){ this.verticalRequiredMax=value; this.OnVerticalRequiredMaxChanged(); } } }
public int HorizontalRequiredMin { get { return this.horizontalRequiredMin; } set { if(value>this.horizontalRequiredMax) throw new System.ArgumentException("HorizontalRequiredMin must not be greater than HorizontalRequiredMax.");
	if(value!=this.horizontalRequiredMin){ this.horizontalRequiredMin=value; this.OnHorizontalRequiredMinChanged(); } } }
public int HorizontalRequiredMax { get { return this.horizontalRequiredMax; } set { if(value<this.horizontalRequiredMin) throw new System.ArgumentException("HorizontalRequiredMax must not be smaller than HorizontalRequiredMin.");
	if(value!=this.horizontalRequiredMax){ this.horizontalRequiredMax=value; this.OnHorizontalRequiredMaxChanged(); } } }
/// <summary>
/// These are plain field-like events. The On methods below read each event into a local before
/// invoking it.
/// </summary>
public event System.Action HorizontalSpacingChanged; public event System.Action VerticalSpacingChanged; public event System.Action HorizontalRequiredMinChanged; public event System.Action HorizontalRequiredMaxChanged; public event System.Action VerticalRequiredMinChanged; public event System.Action VerticalRequiredMaxChanged;
/// <summary>
/// Copying the delegate first means a handler removed during the null check cannot cause a call
/// through a null delegate.
/// </summary>
private void OnHorizontalSpacingChanged(){ System.Action handler=this.HorizontalSpacingChanged; if(handler!=null) handler(); }
private void OnVerticalSpacingChanged(){ System.Action handler=this.VerticalSpacingChanged; if(handler!=null) handler(); }
private void OnHorizontalRequiredMinChanged(){ System.Action handler=this.HorizontalRequiredMinChanged; if(handler!=null) handler(); }
private void OnHorizontalRequiredMaxChanged(){ System.Action handler=this.HorizontalRequiredMaxChanged; if(handler!=null) handler(); }
private void OnVerticalRequiredMinChanged(){ System.Action handler=this.VerticalRequiredMinChanged; if(handler!=null) handler(); }
private void OnVerticalRequiredMaxChanged(){ System.Action handler=this.VerticalRequiredMaxChanged; if(handler!=null) handler(); }
}}
