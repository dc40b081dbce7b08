using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using s4soas;

namespace Licensing
{
	internal class TreeNode3 : IBoxSource
	{
		private readonly IFrameSource source;
		private readonly Optional<IFrameEntry> owner;
		private readonly IScene scene;
		private readonly IBoxSource child;
		/// <summary>
		/// Walks upward through source.Owner.Parent recursively, so a chain of owners becomes a
		/// linked chain of Child nodes that ends at a frame with no owner.
		/// </summary>
		public TreeNode3(IFrameSource frameSource, Optional<IFrameEntry> frameOwner, IScene frameScene)
		{
			source = frameSource;
			owner = frameOwner;
			scene = frameScene;
			if (source.Owner != null)
			{
				child = new TreeNode3(source.Owner.Parent, new Optional<IFrameEntry>(source.Owner), source.Body);
			}
		}

		public bool IsVisible
		{
			get
			{
				return source.IsVisible;
			}
		}

		public Point3D Start
		{
			get
			{
				// Start maps to Extent and End maps to Origin, so these properties do not mirror
				// one another.
				return source.Extent;
			}
		}

		public Point3D End
		{
			get
			{
				return source.Origin;
			}
		}

		public OrientationData Bounds
		{
			get
			{
				return new OrientationData(new DirectionConstraint(source.Body.jtlu.tgjd, source.Body.jtlu.tgje));
			}
		}

		public IBoxSource Child
		{
			get
			{
				return child;
			}
		}

		public string Label
		{
			get
			{
				return source.Name;
			}
		}
	}
}
