/*
 * Drives panning and zooming of the editable rectangle inside a maximum rectangle supplied by the
 * handle source. Zooms scale the rectangle's distances from an anchor point by a fixed step, and
 * drags shift a snapshot taken by StartDrag. Every result goes through Apply, which resets to the
 * maximum when the result is too wide and otherwise slides it back inside the maximum. The
 * atMaximum flag records whether the whole maximum is shown, so that changes to the maximum are
 * followed only in that state.
 */
using System;
using System.ComponentModel.Composition;

namespace Licensing
{
	/// <summary>
	/// This models the translations and zooms a user can do when navigating in the space.
	/// </summary>
	[Export]
	internal class ModelViewportController : IPanelController
	{
		private readonly IHandleSource maximumSection;
		private readonly IRectSetter editableSection;
		/// <summary>
		/// Set to 2^0.25, about 1.19, so four steps scale the sides by a factor of 2.
		/// </summary>
		private readonly double zoomStep = Math.Pow(2, 0.25);
		/// <summary>
		/// Set to 32: shrinking stops once the maximum's diagonal reaches 32 times the editable
		/// diagonal.
		/// </summary>
		private readonly double maxZoomRatio = Math.Pow(2, 5);
		private bool atMaximum;
		private Paths.ViewBounds dragStart = default(Paths.ViewBounds);

		// Constructor
		public ModelViewportController(IHandleSource maximumVisibleModelSection, IRectSetter editableModelSection)
		{
			if (maximumVisibleModelSection == null)
				throw new ArgumentNullException("Parameter maximumVisibleModelSection must not be null.");
			if (editableModelSection == null)
				throw new ArgumentNullException ("Parameter editableModelSection must not be null.");
			maximumSection = maximumVisibleModelSection;
			maximumSection.FittedBounds.Changed += OnMaximumChanged;
			editableSection = editableModelSection;

			// The editable rectangle starts equal to the maximum, with atMaximum set.
			ResetToMaximum ();
		}

		// Methods
		public void ZoomIn()
		{
			// Shrinks the rectangle about its center by dividing its distances from the center by
			// zoomStep.
			ZoomOutAt(Center());
		}

		public void ZoomOut()
		{
			// Enlarges the rectangle about its center by multiplying its distances from the center
			// by zoomStep.
			ZoomInAt(Center());
		}

		public void Reset()
		{
			ResetToMaximum ();
		}

		public void ZoomOutAt(EventRunner.Point2D point)
		{
			point = ClampToEditable (point);
			// The limit is checked only on this shrinking path, so enlarging is never blocked
			// here.
			if (IsZoomLimitReached ()) return;
			
			atMaximum = false;

			Paths.AnchorFrame z = editableSection.Bounds;
			// The anchor keeps its relative position: an X range of 0..40 with the anchor at 10
			// becomes about 1.6..35.2.
			var minX 	= point.X 			-(point.X			-z.Min.X)	/zoomStep;
			var minY 	= point.Y 			-(point.Y			-z.Min.Y)	/zoomStep;
			var maxX 	= point.X 			+(z.Max.X		-point.X)		/zoomStep;
			var maxY 	= point.Y 			+(z.Max.Y		-point.Y)		/zoomStep;
			Apply (minX, minY, maxX, maxY);
		}

		public void ZoomInAt(EventRunner.Point2D point)
		{
			point = ClampToEditable (point);
			Paths.AnchorFrame z 	= editableSection.Bounds;
			var minX 	= point.X 			-(point.X			-z.Min.X)	*zoomStep;
			var minY 	= point.Y 			-(point.Y			-z.Min.Y)	*zoomStep;
			var maxX 	= point.X 			+(z.Max.X		-point.X)		*zoomStep;
			var maxY 	= point.Y 			+(z.Max.Y		-point.Y)		*zoomStep;
			Apply (minX, minY, maxX, maxY);
		}

		public void StartDrag()
		{
			// A snapshot copy, so DragBy offsets are measured from the start of the drag and do
			// not accumulate.
			dragStart = new Paths.ViewBounds (editableSection.Bounds);
		}

		public void DragBy(EventRunner.Point2D offset)
		{
			if(null == dragStart) {
				throw new System.Exception("StartDrag must be called before calling DoRelatriveDrag.");
			}

			// The view moves opposite to the offset: start (0,0)-(40,20) with offset (2,1) gives
			// (-2,-1)-(38,19), which Apply then shifts back inside the maximum.
			var z 		= dragStart.Min.X 		-offset.X;
			var w 		= dragStart.Min.Y 		-offset.Y;
			var v 		= dragStart.Max.X 		-offset.X;
			var maxY 	= dragStart.Max.Y		-offset.Y;
			Apply (z, w, v, maxY);
		}

		// More methods

		private bool IsZoomLimitReached()
		{
			//	reject zoom if large model covers the editable model a lot	
			var large 	= Diagonal (maximumSection.FittedBounds);
			var small 	= Diagonal (editableSection.Bounds);
			// Diagonals are compared, so the limit depends on both width and height.
			return large / small >= maxZoomRatio;
		}

		private static double Diagonal(Paths.AnchorFrame area)
		{
			//Classic pythagoras
			var width 	= area.Max.X 		-area.Min.X;
			var height 	= area.Max.Y			-area.Min.Y;
			return Math.Sqrt(width * width + height * height);
		}

		private EventRunner.Point2D Center()
		{
			Paths.AnchorFrame zone 	= editableSection.Bounds;
			return new EventRunner.Point2D(0.5 * (zone.Min.X +zone.Max.X), 0.5 * (zone.Min.Y +zone.Max.Y));
		}

		private void Apply(double x0, double y0, double x1, double y1)
		{
			// reject zoom out
			if(IsWiderThanMaximum(x0, x1)) {
				// Only width is tested; a result that is too wide snaps back to the full maximum
				// instead of being clipped.
				ResetToMaximum ();
				return;
			}

			// Shifts the rectangle without resizing it, then stores the result.
			KeepInsideMaximum (ref x0, ref y0, ref x1, ref y1);
			editableSection.SetBounds(x0, y0, x1, y1);
		}

		private EventRunner.Point2D ClampToEditable(EventRunner.Point2D point)
		{
			//	Clamp x
			Paths.AnchorFrame z = editableSection.Bounds;
			// Keeps the zoom anchor inside the current rectangle, so scaling never pivots around a
			// point outside the view.
			if(point.X < z.Min.X)
				point = point.WithX(z.Min.X);
			if(point.X > z.Max.X)
				point = point.WithX(z.Max.X);
			if(point.Y < z.Min.Y)
				point = point.WithY(z.Min.Y);
			if(point.Y > z.Max.Y)
				point = point.WithY(z.Max.Y);
			return point;
		}

		// Event handlers

		// Enlarge editable on area when maximum changes.
		private void OnMaximumChanged()
		{
			// Once a shrinking zoom has cleared atMaximum, changes to the maximum leave the
			// editable rectangle alone.
			if(atMaximum) {
				ResetToMaximum ();
			}
		}

		private void ResetToMaximum()
		{
			Paths.AnchorFrame maxZone 	= maximumSection.FittedBounds;
			editableSection.SetBounds(maxZone.Min.X, 	maxZone.Min.Y, maxZone.Max.X, 	maxZone.Max.Y);
			atMaximum 				= true;
		}

		private bool IsWiderThanMaximum(double x0, double x1)
		{
			return (x1-x0)	> (maximumSection.FittedBounds.Max.X	-maximumSection.FittedBounds.Min.X);
		}

		private void KeepInsideMaximum(ref double x0, ref double y0, ref double x1, ref double y1)
		{
			//	Keep crop area fully inside max-area.
			Paths.AnchorFrame maxZone = maximumSection.FittedBounds;
			// Edges are corrected top, bottom, left, then right; height is never limited, so a
			// rectangle taller than the maximum ends up aligned with the maximum's bottom, because
			// that shift runs second.
			var m_b = y1 	-maxZone.Max.Y;
			if(m_b 		> 0) {
				y0 = y0-m_b;
				y1 = y1-m_b;
			}
			var m_d = maxZone.Min.Y 	-y0;
			if(m_d > 0) {
				y0 = y0+m_d;
				y1 = y1+m_d;
			}
			var m_f = maxZone.Min.X 	-x0;
			if(m_f 		> 0) {
				x0 = x0+m_f;
				x1 = x1+m_f;
			}

			var m_h = x1 	-maxZone.Max.X;
			if(m_h	> 0) {
				x0 = x0-m_h;
				x1 = x1-m_h;
			}
		}
	}
}
