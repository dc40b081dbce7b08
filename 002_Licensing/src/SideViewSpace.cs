using System.ComponentModel.Composition;

namespace Licensing
{
	using System.ComponentModel.Composition;

	/// <summary>
	/// Provides a fixed initial range of 1 by 1, from (0,0) to (1,1).
	/// </summary>
	[Export]
	class SideViewSpace : IBoundsProvider
	{
		/// <summary>
		/// Gets the initial drawing range in the local coordinate system, in meters.
		/// </summary>
		public Paths.ViewBounds Bounds => this.initialRange;

		/// <summary>
		/// Caches the initial drawing range in the local coordinate system, in meters.
		/// </summary>
		private Paths.ViewBounds initialRange = new Paths.ViewBounds( new EventRunner.Point2D(0, 0),
										new EventRunner.Point2D(1, 1));

		public SideViewSpace()
		{
		}
	}
}
