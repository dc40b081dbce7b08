/*
 * Builds a SoundSourceVisual for each panel model passed to Create. Every visual gets the same
 * theme, the provider's Minimum as its selection holder, its Maximum as its highlight holder, and
 * the source layer index.
 */
namespace Licensing
{
	/// <summary>
	/// Factory for the sound source visuals
	/// </summary>
	internal class SelectionVisualFactory : ISharedScopeFactory
	{
		private readonly global::s4dti.ThemeManager theme;
		private readonly IRangeProvider selection;
		private readonly IIntRange layerIndices;

		public SelectionVisualFactory(global::s4dti.ThemeManager theme, IRangeProvider selectionFactory, IIntRange layers)
		{
			// The guards make a missing dependency fail at construction rather than later inside
			// Create.
			s4ut.ArgumentGuard.ThrowIfNullNamed(theme, nameof(theme));
			s4ut.ArgumentGuard.ThrowIfNullNamed(selectionFactory, nameof(selectionFactory));
			s4ut.ArgumentGuard.ThrowIfNullNamed(layers, nameof(layers));
			this.theme = theme;
			selection = selectionFactory;
			layerIndices = layers;
		}

		public IBackground Create(IPanelModel soundSource)
		{
			return new SoundSourceVisual(soundSource, theme, selection.Minimum, selection.Maximum, layerIndices.SourceLayer);
		}
	}
}
