/*
 * Builds a new SoundSourceVisualsComposite for each panel model. It passes along the selection,
 * projection, layer map, session factory and two builders received once in the constructor.
 * Nothing is cached, so every call creates a fresh composite.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
	[Export]
	class ObjectVisuFactory : IResolver2<IPanelModel>
	{
		private readonly IValueHolder3 selection;
		private readonly IPositionable projection;
		private readonly IIntMap layer;
		private readonly ISessionFactory2 sessionFactory;
		private readonly IBuilderI builderI;
		private readonly IBuilderH builderH;
		public ObjectVisuFactory(
			IValueHolder3 selection, 
			IPositionable projection,
			IIntMap layer,
			ISessionFactory2 sessionFactory,
			IBuilderI builderI,
			IBuilderH builderH)
		{
			this.selection = selection;
			this.projection = projection;
			this.layer = layer;
			this.sessionFactory = sessionFactory;
			this.builderI = builderI;
			this.builderH = builderH;
		}

		public IBackground CreateVisu(IPanelModel model)
		{
			return new SoundSourceVisualsComposite(
				model,
				this.selection,
				this.projection,
				this.layer
			,
				this.sessionFactory,
				this.builderI,
				this.builderH);
		}
	}
}
