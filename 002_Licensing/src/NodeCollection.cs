using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using s4soas;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
	internal class NodeCollection : ISearchContext
	{
		private readonly IPanelModel panel;
		public NodeCollection(IPanelModel panelModel)
		{
			nodes = new List<ICandidate>();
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
			// Drops a root when neither it nor any node in its Parent chain is visible; i-- stops
			// the next node from being skipped after RemoveAt.
			for (int i = 0; i < nodes.Count; i++)
			{
				bool visible = false;
				ICandidate node = nodes[i];
				visible |= node.IsActive;
				while (node.Parent != null)
				{
					node = node.Parent;
					visible |= node.IsActive;
				}
				if (!visible)
				{
					nodes.RemoveAt(i);
					i--;
				}
			}
		}

		private IList<ICandidate> nodes;
		public void ApplyStep(double time)
		{
			Model.UpdateOrientation(new Rotation(Bounds, time));
		}

		public void Reset()
		{
			panel.Rebuild();
		}

		public IList<ICandidate> Candidates
		{
			get
			{
				return nodes;
			}
		}

		public PositionOrientation2 Model
		{
			get
			{
				return panel.Layout;
			}
		}

		public Vector3 Bounds
		{
			get
			{
				// Bounds is computed anew on each read from the panel's current Left and Right.
				Point3D cursorXEquivalent = panel.Left.Cross(panel.Right);
				Point3D axis = Paths.ShapeExtensions.GetDirectionFromOrigin(Model, cursorXEquivalent);
				return new Vector3(axis.X, axis.Y, axis.Z);
			}
		}

		public SearchPhase Status
		{
			get
			{
				return panel.Theme;
			}
		}
	}
}
