namespace Licensing
{
	using s4dr;
	using s4dti;
	using s4ut;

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
			ArgumentGuard.NotNull(theme, nameof(theme));
			ArgumentGuard.NotNull(selectionFactory, nameof(selectionFactory));
			ArgumentGuard.NotNull(layers, nameof(layers));

			this.theme = theme;
			this.selectionFactory = selectionFactory;
			this.layers = layers;
		}
		#endregion


		#region Methods
		public IBackground Create(IPanelModel soundSource)
		{
			// The Minimum of the range provider is passed as the selection holder, and the Maximum
			// as the highlighting holder. Squares are drawn on the HighlightLayer.
			return new SoundSourceSelectionVisu(soundSource, this.theme, this.selectionFactory.Minimum, this.selectionFactory.Maximum, this.layers.HighlightLayer);
		}

		#endregion
	}
}
