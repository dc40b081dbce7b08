/*
 * Exposes orientation data for a panel relative to a positionable. Offset derives a unit normal
 * from the positionable's local axes mapped back through the panel layout, and Scale reads or sets
 * a tilt angle of the panel's left point. Setting Scale builds a Rotation from that normal and the
 * difference to the current angle, updates the layout and raises AngleChanged. Apply asks the
 * panel to rebuild.
 */
using System;
using Geometry;


namespace Licensing
{
	internal class SourcePlacement2 : Licensing.IPlacement
	{
		private readonly Paths.IScene origin = new Paths.PositionOrientation2();
		private readonly Licensing.IPanelModel panel;
		private readonly Licensing.IPositionable positionable;
		private Licensing.IFrameSource region;
		private System.Action moved = null;
		private System.Action angleChanged = null;
		public SourcePlacement2(Licensing.IPanelModel panel, Licensing.IPositionable positionable)
		{
			this.panel = panel;
			this.positionable = positionable;
			// Region is captured once from the panel's Focus and is not refreshed later.
			Region = panel.Focus;
		}
		public Paths.IScene Origin
		{
			get
			{
				return origin;
			}
		}
		public EventRunner.Point3D Offset
		{
			get
			{
				// Maps the local origin and the two local unit points to world space, then back
				// through the layout inverse; the normalized cross product of the two edge vectors
				// is the plane normal. Example: if both mappings are identity, the edges are
				// (1,0,0) and (0,1,0), and the result is (0,0,1).
				EventRunner.Point3D center = positionable.Location.ToWorldPoint(EventRunner.Point2D.Zero());
				EventRunner.Point3D unitX = positionable.Location.ToWorldPoint(new EventRunner.Point2D(1.0, 0.0));
				EventRunner.Point3D unitY = positionable.Location.ToWorldPoint(new EventRunner.Point2D(0.0, 1.0));
				center = panel.Layout.Inverse(center);
				unitX = panel.Layout.Inverse(unitX);
				unitY = panel.Layout.Inverse(unitY);
				EventRunner.Point3D normal = unitX - center;
				normal = normal.Cross(unitY - center);
				return normal.Normalize();
			}
		}
		public Licensing.IFrameSource Region
		{
			get
			{
				return region;
			}
			private set
			{
				region = value;
			}
		}
		public double Scale
		{
			get
			{
				EventRunner.Point2D up = new EventRunner.Point2D(0.0, 1.0);
				EventRunner.Point3D local = Paths.ShapeExtensions.GetOffsetFromOrigin(panel.Layout, panel.Left);
				// Projects the offset onto a vertical plane: its horizontal length becomes the
				// first coordinate and its height the second. Example: offset (3,4,0) gives
				// direction (5,0), a right angle from up.
				EventRunner.Point2D direction = new EventRunner.Point2D(Math.Sqrt((local.X * local.X) + (local.Y * local.Y)), local.Z);
				double angle = EventRunner.Point2D.AngleBetween(up, direction);
				return angle;
			}
			set
			{
				// Rotates by the difference only, so setting the current value again rotates by
				// zero but still raises AngleChanged.
				double delta = value - Scale;
				this.Rotate(delta);
				System.Action handler = angleChanged;
				if (handler != null)
				{
					handler();
				}
			}
		}
		public void Apply()
		{
			panel.Rebuild();
		}
		private void Rotate(double angle)
		{
			Rotation constraint = new Rotation(Paths.ShapeExtensions.GetOffsetFromOrigin(panel.Layout, Offset), angle);
			panel.Layout.UpdateOrientation(constraint);
		}
		public event System.Action Moved
		{
			add
			{
				System.Action original;
				System.Action current = moved;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref moved, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = moved;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref moved, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		public void Reset()
		{
		}
		public event System.Action AngleChanged
		{
			add
			{
				System.Action original;
				System.Action current = angleChanged;
				do
				{
					original = current;
					System.Action combined = (System.Action)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref angleChanged, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action original;
				System.Action current = angleChanged;
				do
				{
					original = current;
					System.Action remaining = (System.Action)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref angleChanged, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
	}
}
