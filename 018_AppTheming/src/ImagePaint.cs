/*
 * Image paint over a single image. Decorator wraps it on first use in a HighlightImageDecorator
 * with a no-op strategy. SetImage drops that wrapper so the next read wraps the new image.
 */
using Highlighting;
using System.Drawing;
namespace s4dti
{
	internal class ImagePaint : IImagePaint
	{
		private readonly UniqueId id;
		private Image image;
		private HighlightImageDecorator decorator;
		internal ImagePaint(Image image)
		{
			this.image = image;
			this.id = new UniqueId();
		}
		public long Magnitude
		{
			get
			{
				return (long)this.id;
			}
		}
		public Image Image
		{
			get
			{
				return this.image;
			}
		}
		public IStateImages Decorator
		{
			get
			{
				if (this.decorator == null)
				{
					this.decorator = new HighlightImageDecorator(this.image, new NopHighlightStrategy());
				}
				return this.decorator;
			}
		}
		internal void SetImage(Image image)
		{
			this.image = image;
			this.decorator = null;
		}
	}
}
