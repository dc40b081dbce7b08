/*
 * Adapts an IBuilderI into a per-sound-source factory. Every visual it creates shares one
 * projection plane and spans the base and source layers.
 */
namespace Licensing
{
	using s4dr;
	using global::Geometry;

	/// <summary>
	/// 	Factory for <see cref="IBuilderI"/>
	/// </summary>
	internal class TopViewWireFrameFactory : ISharedScopeFactory
	{
		#region Dependencies

		private readonly IBuilderI topviewWireFrameFactory;
		private readonly IIntRange layers;
		private readonly IPositionable projectionPlane;
		#endregion


        #region Ctor(s) & Dtor
		public TopViewWireFrameFactory(IBuilderI topviewWireFrameFactory, IKeyProvider projectionPlaneFactory, IIntRange layers)
		{
			ArgumentGuard.ThrowIfNullNamed(topviewWireFrameFactory, nameof(topviewWireFrameFactory));
			ArgumentGuard.ThrowIfNullNamed(projectionPlaneFactory, nameof(projectionPlaneFactory));
			ArgumentGuard.ThrowIfNullNamed(layers, nameof(layers));

			this.topviewWireFrameFactory = topviewWireFrameFactory;
			this.layers = layers;
			// The plane is fetched once here and reused for every visual this factory creates.
			projectionPlane = projectionPlaneFactory.ProjectionPlane;
		}
        #endregion


        #region Methods
        public IBackground Create(IPanelModel soundSource)
		{
			return this.topviewWireFrameFactory.CreatePager(soundSource, this.projectionPlane, layers.BaseLayer, layers.SourceLayer);
		}
		#endregion
	}
}
