using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using s4soas;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
	internal class TreeNode3 : ICandidate
	{
		private readonly IFrameSource source;
		private readonly Optional<IFrameEntry> owner;
		private readonly IScene scene;
		private readonly ICandidate child;
		/// <summary>
		/// Walks upward through source.Owner.Parent recursively, so a chain of owners becomes a
		/// linked chain of Parent nodes that ends at a frame with no owner.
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

		public bool IsActive
		{
			get
			{
				return source.IsVisible;
			}
		}

		public Vector3 LowerBound
		{
			get
			{
				// LowerBound maps to Extent and UpperBound maps to Origin, so these properties do not mirror
				// one another.
				return new Vector3(source.Extent.X, source.Extent.Y, source.Extent.Z);
			}
		}

		public Vector3 UpperBound
		{
			get
			{
				return new Vector3(source.Origin.X, source.Origin.Y, source.Origin.Z);
			}
		}

		public Orientation Cost
		{
			get
			{
				// As Weight: the frame's turn seen from the frame above it, which the chain adds it to.
				return scene == null ? new Orientation(new Rotation(source.Body.Orientation.Position, source.Body.Orientation.Weight)) : new Orientation(Rotation.Multiply(source.Body.Orientation, scene.Orientation.Inverse()));
			}
		}

		public ICandidate Parent
		{
			get
			{
				return child;
			}
		}

		/// <summary>
		/// Where this frame hangs in the frame above it (scene), which the chain adds it to: the frames'
		/// poses are the array's own, so it is this frame's origin seen from that frame; the root hangs
		/// at the origin.
		/// </summary>
		public PositionSystem Weight
		{
			get
			{
				return scene == null ? new PositionSystem() : new PositionSystem(new Translation(scene.Forward(source.Body.Position.Origin)));
			}
		}

		/// <summary>
		/// The joint's rotation axis, its allowed angles and the chosen one come from the entry that
		/// holds the next frame; the root has no joint, so it turns by none: its one angle is 0.
		/// </summary>
		public Vector3 Offset
		{
			get
			{
				return owner.HasValue ? new Vector3(owner.Value.Size.X, owner.Value.Size.Y, owner.Value.Size.Z) : new Vector3(0, 0, 0);
			}
		}

		public IList<double> Coefficients
		{
			get
			{
				return owner.HasValue ? owner.Value.Samples.Select(sample => sample.Item2).ToList() : new List<double> { 0 };
			}
		}

		public int Index
		{
			get
			{
				return owner.HasValue ? owner.Value.Index : 0;
			}
			set
			{
				if (owner.HasValue)
				{
					owner.Value.Index = value;
				}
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
