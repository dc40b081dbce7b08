/*
 * Builds the combined visual for one sound source. This is a CompositeItemCollection tied to the
 * source's layout and the projection plane, with one child from each injected factory.
 */
namespace Licensing
{
	using System.Collections.Generic;
	using s4dr;
	using s4dti;
	using global::Geometry;
	/// <summary>
	/// 	Factory for <see cref="CompositeItemCollection"/>
	/// </summary>
	internal class SubVisuCompositeFactory : IResolver2<IPanelModel>
	{
		#region Dependencies

		private readonly IEnumerable<ISharedScopeFactory> soundSourceVisuFactories;
		private readonly IPositionable topViewProjectionPlane;

		#endregion


		#region Ctor(s) & Dtor

		public SubVisuCompositeFactory(IPositionable topViewProjectionPlane, IEnumerable<ISharedScopeFactory> soundSourceVisuFactories)
		{
			ArgumentGuard.ThrowIfNullNamed(topViewProjectionPlane, nameof(topViewProjectionPlane));
			ArgumentGuard.ThrowIfNullNamed(soundSourceVisuFactories, nameof(soundSourceVisuFactories));

			this.topViewProjectionPlane = topViewProjectionPlane;
			this.soundSourceVisuFactories = soundSourceVisuFactories;
		}
		#endregion


		#region Methods

		public IBackground CreateVisu(IPanelModel soundSource)
		{
			CompositeItemCollection collection = new CompositeItemCollection(soundSource.Layout, this.topViewProjectionPlane);

			// Children are added in the factories' enumeration order, and the sequence is
			// enumerated again on each call. An empty sequence yields a composite with no
			// children.
			foreach (var factory in this.soundSourceVisuFactories)
			{
				collection.AddChild(factory.Create(soundSource));
			}
			return collection;
		}
		#endregion
	}
}
