/*
 * Stores an X offset starting at 0 and a Y offset starting at 1, with no range check, so zero and
 * negative values are accepted. OffsetXChanged or OffsetYChanged is raised only when the new value
 * differs from the stored one. Since NaN never equals itself, assigning NaN raises the event every
 * time. Each handler is read into a local before the null check and call.
 */
namespace Licensing{internal class OffsetSource:IRangeReporter{
private double offsetX; private double offsetY=1; private System.Action offsetXChanged; private System.Action offsetYChanged;
public double OffsetX { get { return this.offsetX; } set { if(this.offsetX==value) return;
	this.offsetX=value; this.OnOffsetXChanged(); } }
public double OffsetY { get { return this.offsetY; } set { if(this.offsetY==value) return;
	this.offsetY=value; this.OnOffsetYChanged(); } }
public event System.Action OffsetXChanged { add { this.offsetXChanged=(System.Action)System.Delegate.Combine(this.offsetXChanged,value); }
	remove { this.offsetXChanged=(System.Action)System.Delegate.Remove(this.offsetXChanged,value); } }
public event System.Action OffsetYChanged { add { this.offsetYChanged=(System.Action)System.Delegate.Combine(this.offsetYChanged,value); }
	remove { this.offsetYChanged=(System.Action)System.Delegate.Remove(this.offsetYChanged,value); } }
private void OnOffsetXChanged(){ System.Action handler=this.offsetXChanged; if(handler!=null) handler(); }
private void OnOffsetYChanged(){ System.Action handler=this.offsetYChanged; if(handler!=null) handler(); }
}}
