/*
 * Creates one ActiveSourcePlot per sound source. All plots share the same active-source group and
 * theme and are drawn on the LabelLayer of the layer range.
 */
namespace Licensing
{
	using s4dr;
	using s4dti;
	using global::Geometry;

	/// <summary>
	/// 	Factory for <see cref="ActiveSourcePlot"/>
	/// </summary>
	internal class ActiveSourcePlotFactory : ISharedScopeFactory
	{
		#region Dependencies
		private readonly IGroupState activeSources;
		private readonly ThemeManager theme;
		private readonly IIntRange layers;
		#endregion


		#region Ctor(s) & Dtor

		public ActiveSourcePlotFactory(IGroupState activeSources, ThemeManager theme, IIntRange layers)
		{
			ArgumentGuard.ThrowIfNullNamed(activeSources, nameof(activeSources));
			ArgumentGuard.ThrowIfNullNamed(theme, nameof(theme));
			ArgumentGuard.ThrowIfNullNamed(layers, nameof(layers));

			this.activeSources = activeSources;
			this.theme = theme;
			this.layers = layers;
		}
		#endregion


		#region Methods

		/// <summary>
		/// Each call builds a new plot that subscribes to activeSources. The caller must Dispose it
		/// to detach it.
		/// </summary>
		public IBackground Create(IPanelModel soundSource)
		{
			return new ActiveSourcePlot(soundSource, this.activeSources, this.theme, this.layers.LabelLayer);
		}

		#endregion
	}
}
