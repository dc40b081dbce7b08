/*
 * Shows a single image for whatever the hit tester resolves from the current selection. Refresh
 * runs at construction, on every selection change and on the tester's Missed event. Rebuild runs
 * when the hit item's Key changes and whenever the current item raises Invalidated. When nothing
 * is hit, the image list is emptied.
 */
namespace Licensing
{
	using System.ComponentModel.Composition;
	using s4dti;
	using System.Collections.Generic;
	using System.Drawing;

	[Export]
	class ImageOverlayVisual : s4dtd.VisualBase
	{
		private readonly IValueHolder3 selection;

		private readonly IHitTester2 unscaledFactory;

		private readonly IIntMap layer;
		private IRenderable current;

		private List<s4dtg.IImageItem> images = new List<s4dtg.IImageItem>();

		public ImageOverlayVisual(
			IValueHolder3 selection,
			IHitTester2 unscaledFactory,
			IIntMap layer)
		{
			this.PointUnit = (s4dtg.Alignment2)0;
			this.selection = selection;
			this.selection.ValueChanged += this.Refresh;
			this.unscaledFactory = unscaledFactory;
			this.layer = layer;
			this.unscaledFactory.Missed += this.Refresh;
			this.Refresh();
		}

		public override int Depth => this.layer.Dimension1000;

		public override ICollection<s4dtg.IImageItem> Images => this.images;

		public override s4dtg.Alignment2 ImageSizeUnit => (s4dtg.Alignment2)0;

		private void Refresh()
		{
			// The handler is detached first and reattached in both hit branches, which keeps one
			// Invalidated subscription on the current item across repeated refreshes.
			if( this.current != null)
			{
				this.current.Invalidated -= this.Rebuild;
			}

			if (this.unscaledFactory.TryHit(this.selection.Value, out IRenderable hit))
			{
				// Rebuilds only when the hit item's Key differs from the current one. The same Key
				// keeps the existing item and image.
				if (this.current == null || hit.Key != this.current.Key)
				{
					this.current = hit;
					this.Rebuild();
					this.current.Invalidated += this.Rebuild;
				}
				else
				{
					this.current.Invalidated += this.Rebuild;
				}
			}
			else
			{
				this.current = null;
				this.ClearImages();
			}
		}

		private void Refresh(object selected) => this.Refresh();


		private void Rebuild()
		{
			this.images.Clear();
			// The width is scaled by the same ratio that brings the image height to the item's
			// Height, which keeps the image's aspect ratio.
			double scale = this.current.Height / this.current.Image.Height;
			this.images.Add(
				new s4dtd.ImageShape(
					this.current.Image,
					this.current.Image.Width * scale,
					this.current.Height,
					this.current.Foreground - this.current.Background * scale,
					(s4dtg.LabelPosition)0,
					this.current.Width));
			this.OnContentChanged();
		}

		private void ClearImages()
		{
			this.images.Clear();
			this.OnContentChanged();
		}
	}
}
