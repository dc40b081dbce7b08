/*
 * Builds one SoundSourceSelectionVisu per sound source. It passes the theme, the two value holders
 * that selectionFactory exposes as Minimum and Maximum, and the highlight layer.
 */
namespace Licensing
{
	using s4dr;
	using s4dti;
	using global::Geometry;

	/// <summary>
	/// 	Factory for <see cref="SoundSourceSelectionVisu"/>
	/// </summary>
	internal class SoundSourceSelectionFactory : ISharedScopeFactory
	{
		#region Dependencies

		private readonly ThemeManager theme;
		private readonly IRangeProvider selectionFactory;
		private readonly IIntRange layers;
		#endregion


		#region Ctor(s) & Dtor

		public SoundSourceSelectionFactory(ThemeManager theme, IRangeProvider selectionFactory, IIntRange layers)
		{
			ArgumentGuard.ThrowIfNullNamed(theme, nameof(theme));
			ArgumentGuard.ThrowIfNullNamed(selectionFactory, nameof(selectionFactory));
			ArgumentGuard.ThrowIfNullNamed(layers, nameof(layers));

			this.theme = theme;
			this.selectionFactory = selectionFactory;
			this.layers = layers;
		}
		#endregion


		#region Methods
		public IBackground Create(IPanelModel soundSource)
		{
			// Minimum becomes the visual's selection holder and Maximum its highlighting holder.
			// Swapping them would swap which state draws as selected and which as highlighted.
			return new SoundSourceSelectionVisu(soundSource, this.theme, this.selectionFactory.Minimum, this.selectionFactory.Maximum, this.layers.HighlightLayer);
		}

		#endregion
	}
}
