using System.ComponentModel.Composition;

namespace Licensing
{
	/// <summary>
	/// Provides the visible area of the top view
	/// </summary>
	[Export]
	internal class TopViewHost : IChannelSource
	{
		/// <summary>
		/// The visible part of the 2D model
		/// </summary>
		private readonly IBoundsProvider bounds;

		/// <summary>
		/// Initializes a new instance of the <see cref="TopViewHost" /> class.
		/// </summary>
		public TopViewHost() => bounds = new SideViewSpace();

		/// <summary>
		/// Gets the value containing information about the visible part of the 2D model.
		/// </summary>
		public IBoundsProvider Channel => bounds;
	}
}
