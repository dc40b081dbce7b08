/*
 * Holds the editable rectangle, which starts at (0,0)-(40,20), and exposes that same mutable
 * ViewBounds instance through Bounds.
 */
namespace Licensing
{
	internal class EditableViewport
	:
		IRectSetter, IBoundsSource
	{
		// Readonly fields
		private readonly Paths.ViewBounds bounds = new Paths.ViewBounds (
			new EventRunner.Point2D(0, 0), 
			new EventRunner.Point2D(40, 20)
		);

		// Properties
		public Paths.AnchorFrame Bounds
		{
			get
			{
				return bounds;
			}
		}

		// Methods
		public void SetBounds(double x0, double y0, double x1, double y1)
		{
			// Min is set first against the old Max, so for a moment the bounds hold the new Min
			// with the old Max.
			bounds.Set(new EventRunner.Point2D(x0, y0), bounds.Max);
			bounds.Set(bounds.Min, new EventRunner.Point2D(x1, y1));
		}
	}
}
