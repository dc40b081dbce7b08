using System;

namespace Licensing
{
	/// <summary>
	/// source in user edit mode registrar.
	/// </summary>
	internal class SoundSourceLayerFactory : IRouteProvider2
	{
		/// <summary>
		/// layer info
		/// </summary>
		private readonly IIntMap layerInfo;

		/// <summary>
		/// child edit factory
		/// </summary>
		private readonly IRenderTargetFactory childEditFactory;

		/// <summary>
		/// source rotate handle factory
		/// </summary>
		private readonly ITargetFinder connectorFactory;

		/// <summary>
		/// rotate element discrete handle factory
		/// </summary>
		private readonly ILayerFactory discreteHandleFactory;

		/// <summary>
		/// rotate element continuously handle factory
		/// </summary>
		private readonly ILayerBuilder continuousHandleFactory;

		/// <summary>
		/// tilted plane factory
		/// </summary>
		private readonly IPartBuilder planeFactory;

		/// <summary>
		/// initializes a new instance of the <see cref="SoundSourceLayerFactory" /> class.
		/// </summary>
		/// <param name="layerInfo">
		/// layer info
		/// </param>
		/// <param name="childEditFactory">
		/// child edit factory
		/// </param>
		/// <param name="soundSourceRotateConnectorFactory">
		/// sound source rotate connector factory
		/// </param>
		/// <param name="rotateElementDiscreteHandleFactory">
		/// rotate element discrete handle factory
		/// </param>
		/// <param name="rotateElementContinuouslyHandleFactory">
		/// rotate element continuously handle factory
		/// </param>
		/// <param name="tiltedPlaneFactory">
		/// tilted plane factory
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="layerInfo" /> is a <see langword="null" /> reference.
		/// </exception>
		public SoundSourceLayerFactory(IIntMap layerInfo, IRenderTargetFactory childEditFactory, ITargetFinder soundSourceRotateConnectorFactory, ILayerFactory rotateElementDiscreteHandleFactory, ILayerBuilder rotateElementContinuouslyHandleFactory, IPartBuilder tiltedPlaneFactory)
		{
			// Only layerInfo is checked here; the other factories are checked when
			// SoundSourceLayer is constructed, so a null one fails in hgos rather than here.
			if (layerInfo == null)
			{
				throw new ArgumentNullException("layerInfo");
			}
			this.layerInfo = layerInfo;
			this.childEditFactory = childEditFactory;
			connectorFactory = soundSourceRotateConnectorFactory;
			discreteHandleFactory = rotateElementDiscreteHandleFactory;
			continuousHandleFactory = rotateElementContinuouslyHandleFactory;
			planeFactory = tiltedPlaneFactory;
		}

		/// <summary>
		/// <see cref="IRouteProvider2.Create" />
		/// </summary>
		public ISession2 Create(IPanelModel constraintObject)
		{
			// Each call builds a new layer that subscribes to the given model's events; the caller
			// owns it and must dispose it.
			return new SoundSourceLayer(constraintObject, layerInfo, childEditFactory, discreteHandleFactory, continuousHandleFactory, connectorFactory, planeFactory);
		}
	}
}
