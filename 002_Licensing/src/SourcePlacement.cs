/*
 * Plain mutable holder of a 2D unit and a scalar X, with no validation or change notification.
 */
using S4.Core;
namespace Licensing
{
	internal class SourcePlacement : IPoint
	{
		private double x;
		private Point2D unit;
		public SourcePlacement( Point2D unit, double x )
		{
			Unit = unit;
			X = x;
		}
		public double X
		{
			get { return x; }
			set { x = value; }
		}
		public Point2D Unit
		{
			get { return unit; }
			set { unit = value; }
		}
	}
}
