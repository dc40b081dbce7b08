/*
 * A grid node whose Dispose disposes the resource it was built with; that resource is also its
 * only tool.
 */
using s4gco;
using BRASATRA.Plugin;

namespace Licensing
{
	internal class DisposableTreeNode : TreeNode2, ISession2
	{
		public DisposableTreeNode (int nodeDepth, DisposableResource ownedResource) : base (nodeDepth, ownedResource) {
			resource = ownedResource;
		}

		public void Dispose () {
			resource.Dispose ();
		}

		private readonly DisposableResource resource;
	}
}
