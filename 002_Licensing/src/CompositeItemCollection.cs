/*
 * Keeps a group of chart elements under one visual, along with a point synchronizer built from the
 * connector source, the positionable and the base layout. Each child added here goes into two
 * sets. The chart-element set backs Children, and the background set is walked by Dispose.
 * AddChild and RemoveChild update both sets and then raise the base notification with a
 * one-element list. Adding the same child twice leaves one entry in each set but still raises the
 * added notification.
 */
using System.Collections.Generic;
namespace Licensing
{
	internal class CompositeItemCollection : global::s4dtd.VisualBase, global::Licensing.ISharedHandle, global::Licensing.IBackground, global::s4dtg.IChartElement, global::System.IDisposable
	{
		private readonly global::Licensing.PointSynchronizer pointSynchronizer;
		private readonly global::System.Collections.Generic.HashSet<global::s4dtg.IChartElement> children = new global::System.Collections.Generic.HashSet<global::s4dtg.IChartElement>();
		private readonly global::System.Collections.Generic.HashSet<global::Licensing.IBackground> backgrounds = new global::System.Collections.Generic.HashSet<global::Licensing.IBackground>();
		public CompositeItemCollection(global::Geometry.PositionOrientation2 connectorSource, global::Licensing.IPositionable positionable)
		{
			// Reads base.Layout while the constructor runs, so the synchronizer works from the
			// layout object present at construction.
			this.pointSynchronizer = new global::Licensing.PointSynchronizer(connectorSource, positionable, base.Layout);
		}
		public override global::System.Collections.Generic.ICollection<global::s4dtg.IChartElement> Children
		{
			get
			{
				return this.children;
			}
		}
		public void Dispose()
		{
			this.pointSynchronizer.Dispose();
			// Only children passed to AddChild and not yet removed are disposed. Each one must
			// also implement IDisposable, or the cast throws InvalidCastException.
			foreach (global::Licensing.IBackground background in this.backgrounds)
			{
				((global::System.IDisposable)background).Dispose();
			}
		}
		public void AddChild(global::Licensing.IBackground child)
		{
			// The child must implement both IBackground and IChartElement, because the same object
			// is stored in both sets.
			this.children.Add((global::s4dtg.IChartElement)child);
			this.backgrounds.Add(child);
			base.OnChildrenAdded(new global::System.Collections.Generic.List<global::s4dtg.IChartElement>(){(global::s4dtg.IChartElement)child});
		}
		public void RemoveChild(global::Licensing.IBackground child)
		{
			this.children.Remove((global::s4dtg.IChartElement)child);
			this.backgrounds.Remove(child);
			base.OnChildrenRemoved(new global::System.Collections.Generic.List<global::s4dtg.IChartElement>(){(global::s4dtg.IChartElement)child});
		}
	}
}
