using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using s4soas;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
	internal class NodeCollection : ISystemSource
	{
		private readonly IPanelModel panel;
		public NodeCollection(IPanelModel panelModel)
		{
			nodes = new List<IBoxSource>();
			panel = panelModel;
			// Collects the parent of every owned frame; any frame that appears as such a parent is
			// not used as a root.
			IEnumerable<IFrameSource> enumerable = from owner in panelModel.Frames.Select(frame => frame.Owner)
			where owner != null
			select owner.Parent;
			// Roots are the frames that are nobody's owner-parent, and each one starts its own
			// chain of nodes.
			IEnumerator<IFrameSource> enumerator = panelModel.Frames.Except(enumerable).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					IFrameSource frame = enumerator.Current;
					nodes.Add(new TreeNode3(frame, null, null));
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			// Drops a root when neither it nor any node in its Child chain is visible; i-- stops
			// the next node from being skipped after RemoveAt.
			for (int i = 0; i < nodes.Count; i++)
			{
				bool visible = false;
				IBoxSource node = nodes[i];
				visible |= node.IsVisible;
				while (node.Child != null)
				{
					node = node.Child;
					visible |= node.IsVisible;
				}
				if (!visible)
				{
					nodes.RemoveAt(i);
					i--;
				}
			}
		}

		private IList<IBoxSource> nodes;
		public void Seek(double time)
		{
			Timeline.apmr(new DirectionConstraint(Position, time));
		}

		public void Stop()
		{
			panel.Rebuild();
		}

		public IList<IBoxSource> Nodes
		{
			get
			{
				return nodes;
			}
		}

		public ConnectorSource Timeline
		{
			get
			{
				return panel.Layout;
			}
		}

		public Point3D Position
		{
			get
			{
				// Position is computed anew on each read from the panel's current Left and Right.
				Point3D cursorXEquivalent = panel.Left.Cross(panel.Right);
				return GeometryHelper2.phyq(Timeline, cursorXEquivalent);
			}
		}

		public Skin Layout
		{
			get
			{
				return panel.Theme;
			}
		}
	}
}
