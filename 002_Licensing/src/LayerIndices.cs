using System.ComponentModel.Composition;

namespace Licensing
{
	/// <summary>
	/// The layer indices of the elements
	/// </summary>
	[Export]
	public class LayerIndices : IIntRange
	{
		/// <summary>
		/// Backing store for <see cref="BaseLayer"/>
		/// </summary>
		private int baseLayer;
		/// <summary>
		/// Backing store for <see cref="SourceLayer"/>
		/// </summary>
		private int sourceLayer;
		/// <summary>
		/// Backing store for <see cref="LabelLayer"/>
		/// </summary>
		private int labelLayer;
		/// <summary>
		/// Backing store for <see cref="HighlightLayer"/>
		/// </summary>
		private int highlightLayer;

		/// <summary>
		/// Initializes a new instance of the <see cref="LayerIndices" /> class.
		/// </summary>
		public LayerIndices()
		{
			// These values fix the drawing order. The base comes first, then sources, then
			// highlights, and labels are on top.
			BaseLayer = 0;
			SourceLayer = 1;
			HighlightLayer = 2;
			LabelLayer = 3;
		}

		/// <summary>
		/// Gets the base layer index
		/// </summary>
		public int BaseLayer
		{
			get => baseLayer;
			private set => baseLayer = value;
		}

		/// <summary>
		/// Gets the sound source layer index
		/// </summary>
		public int SourceLayer
		{
			get => sourceLayer;
			private set => sourceLayer = value;
		}

		/// <summary>
		/// Gets the label layer index
		/// </summary>
		public int LabelLayer
		{
			get => labelLayer;
			private set => labelLayer = value;
		}

		/// <summary>
		/// Gets the highlight layer index
		/// </summary>
		public int HighlightLayer
		{
			get => highlightLayer;
			private set => highlightLayer = value;
		}
	}
}
