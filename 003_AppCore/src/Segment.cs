using System.Drawing;

namespace Persistence2
{
	/// <summary>
	/// Holds a start point and an end point.
	/// </summary>
	public class Segment
	{
		/// <summary>
		/// Both points are readonly, so a segment cannot change after construction.
		/// </summary>
		private readonly PointF start;

		private readonly PointF end;

		/// <summary>
		/// Initializes a new instance of the <see cref="Segment"/> class.
		/// </summary>
		public Segment()
			: this(new PointF(0f, 0f), new PointF(1f, 1f))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Segment"/> class.
		/// </summary>
		public Segment(PointF start, PointF end)
		{
			this.start = start;
			this.end = end;
		}

		/// <summary>
		/// Start point.
		/// </summary>
		public PointF Start => start;

		/// <summary>
		/// End point.
		/// </summary>
		public PointF End => end;
	}
}
