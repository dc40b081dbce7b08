/*
 * Declares thirteen event delegates, each taking the sender and one argument object; nothing here
 * raises or subscribes to them. Curves get Changed, Moved and Removed delegates, while plots,
 * axes, labels, layers and grids each get a Changed and Moved pair. Within every pair the two
 * delegates take different argument types, so a handler written for one cannot be attached to the
 * other.
 */
using System; using System.Collections.Generic; using System.Text; using Charting; namespace Charting {
	//-- event delegates
	public delegate void CurveChangedHandler(object sender, ValueBase e);
	public delegate void CurveMovedHandler(object sender, FlaggedValue e);
	public delegate void CurveRemovedHandler(object sender, MouseHitInfo e);
	public delegate void PlotChangedHandler(object sender, MouseStartState e);
	public delegate void PlotMovedHandler(object sender, TransformedMouseState e);
	public delegate void AxisChangedHandler(object sender, PaintRequest e);
	public delegate void AxisMovedHandler(object sender, MouseCursorState e);
	public delegate void LabelChangedHandler(object sender, AnimatorStepEventArgs e);
	public delegate void LabelMovedHandler(object sender, PaintContextArgs e);
	public delegate void LayerChangedHandler(object sender, SelectionEventArgs e);
	public delegate void LayerMovedHandler(object sender, ChartMouseEventArgs e);
	public delegate void GridChangedHandler(object sender, PolarHitEventArgs e);
	public delegate void GridMovedHandler(object sender, PolarPaintEventArgs e);
}
