/*
 * A fixed projection plane built once from a panel. The plane goes through the origin with the
 * panel's Left and Right, and the coordinate system uses the same origin and axes. Location is
 * read-only after construction. Moved handlers are added and removed with the same lock-free
 * compare-exchange loop used for the other events.
 */
using System;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;

namespace Licensing
{
	internal class ProjectionPlane2 : IPositionable
	{
		/// <summary>
		/// Panel.Left and panel.Right are read only here, so later changes to the panel do not move
		/// this plane.
		/// </summary>
		public ProjectionPlane2(IPanelModel panel)
		{
			Plane cursor = new Plane(Point3D.Zero(), panel.Left, panel.Right);
			this.location = new PlaneWithCoordinateSystem(cursor, Point3D.Zero(), panel.Left, panel.Right);
		}

		public PlaneWithCoordinateSystem Location
		{
			get
			{
				return this.location;
			}
		}

		public event System.Action Moved
		{
			add
			{
				System.Action action = this.moved;
				System.Action action2;
				do
				{
					action2 = action;
					System.Action value2 = (System.Action)System.Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref this.moved, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				System.Action action = this.moved;
				System.Action action2;
				do
				{
					action2 = action;
					System.Action value2 = (System.Action)System.Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref this.moved, value2, action2);
				}
				while (action != action2);
			}
		}

		private readonly PlaneWithCoordinateSystem location;

		private System.Action moved;
	}
}
