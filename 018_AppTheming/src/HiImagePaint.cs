using s4dr;
using s4dti;
using System.Drawing;
namespace App.Theming
{
	/// <summary>
	/// Image paint over a per-state image. Image is the image for the None state. Nothing is
	/// cached, so SetHiImage takes effect on the next read.
	/// </summary>
	internal class HiImagePaint : IImagePaint
	{
		private readonly UniqueId id;
		private IHighlightImage hiImage;
		internal HiImagePaint(IHighlightImage hiImage)
		{
			this.hiImage = hiImage;
			this.id = new UniqueId();
		}
		public long Magnitude
		{
			get
			{
				return (long)this.id;
			}
		}
		public void SetHiImage(IHighlightImage hiImage)
		{
			this.hiImage = hiImage;
		}
		public Image Image
		{
			get
			{
				return this.hiImage[HighlightState.None];
			}
		}
		public IHighlightImage Decorator
		{
			get
			{
				return this.hiImage;
			}
		}
	}
}
