/*
 * Carries bookkeeping for one image: view bounds, a running minimum, maximum and total, the
 * rendered bitmap and view flags.
 */
using System.Drawing;

namespace Licensing
{
	internal class ImageState
	{
		public Paths.ViewBounds Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
			}
		}

		public double Min
		{
			get
			{
				return min;
			}
			set
			{
				min = value;
			}
		}

		public double Max
		{
			get
			{
				return max;
			}
			set
			{
				max = value;
			}
		}

		public double Total
		{
			get
			{
				return total;
			}
			set
			{
				total = value;
			}
		}

		public Bitmap Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}

		public ViewFlags2 Flags
		{
			get
			{
				return flags;
			}
			set
			{
				flags = value;
			}
		}


		public ImageState(ViewFlags2 viewFlags)
		{
			// Min starts at double.MaxValue and Max at double.MinValue, an empty range where Min
			// exceeds Max until values are recorded.
			Min = double.MaxValue;
			Max = double.MinValue;
			Total = 0;
			Image = null;

			Flags = viewFlags;
		}

		private Paths.ViewBounds bounds;
		private double min;
		private double max;
		private double total;
		private Bitmap image;
		private ViewFlags2 flags;
	}
}
