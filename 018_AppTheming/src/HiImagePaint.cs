/*
 * Image paint holding a per-state image set. Image reads the HighlightState.None entry on every
 * call, so SetHiImage takes effect at once, and Decorator returns the set itself.
 */
using Highlighting;
using System.Drawing;
namespace s4dti
{
	internal class HiImagePaint : IImagePaint
	{
		private readonly UniqueId id;
		private IStateImages hiImage;
		internal HiImagePaint(IStateImages hiImage)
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
		public void SetHiImage(IStateImages hiImage)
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
		public IStateImages Decorator
		{
			get
			{
				return this.hiImage;
			}
		}
	}
}
