/*
 * Presents an image overlay as a renderable, converting between the overlay's pixel anchor points
 * plus a real-world Distance and sizes in meters. Draw writes every overlay field and raises
 * Invalidated; the getters read those fields back.
 */
using System;
using System.Drawing;
using S4.Core;
namespace Licensing
{
	internal class ImageSource : IRenderable
	{
		private ImageOverlay overlay;
		public ObjectId Key
		{
			get { return key; }
		}
		private ObjectId key = new ObjectId();
		public ImageSource( ImageOverlay overlay )
		{
			this.overlay = overlay;
		}
		public Bitmap Image
		{
			get { return overlay.Image; }
		}
		public double Height
		{
			get { return overlay.Image.Height / GetPixelsPerMeter(); }
		}
		public double Width
		{
			// This returns the opacity as a fraction (50 percent gives 0.5), not a width in meters.
			get { return overlay.Opacity / 100.0; }
		}
		public Point2D Foreground
		{
			get { return new Point2D( overlay.RealPositionPointA.X, overlay.RealPositionPointA.Y ); }
		}
		public Point2D Background
		{
			get { return new Point2D( overlay.PointA.X, overlay.PointA.Y ); }
		}
		public Point2D Border
		{
			get { return new Point2D( overlay.PointB.X, overlay.PointB.Y ); }
		}
		/// <summary>
		/// Pixel length of the PointA to PointB segment divided by the meters it spans; Height
		/// divides the image's pixel height by this value.
		/// </summary>
		private double GetPixelsPerMeter()
		{
			return ( new Point2D( overlay.PointB.X, overlay.PointB.Y ) - new Point2D( overlay.PointA.X, overlay.PointA.Y ) ).Length
				/ overlay.Distance;
		}
		public void Draw( Bitmap image, double scale, double heightMeters, Point2D position, Point2D pointA, Point2D pointB )
		{
			overlay.Image = image;
			overlay.Opacity = ( int ) ( scale * 100 );
			overlay.SetRealPosition( ( float ) position.X, ( float ) position.Y );
			overlay.PointA = new Point( ( int )pointA.X, ( int )pointA.Y );
			overlay.PointB = new Point( ( int )pointB.X, ( int )pointB.Y );
			// Example: a 400-pixel-high image drawn at 2 m gives 200 px/m. Anchors 100 px apart
			// give Distance 0.5, and Height then reads back 400 / (100 / 0.5) = 2 m, up to the int
			// truncation of the anchor points.
			double pixelsPerMeter = image.Height / heightMeters;
			overlay.Distance = ( float ) ( ( pointB - pointA ).Length / pixelsPerMeter );
			RaiseInvalidated();
		}
		public event Action Invalidated;
		private void RaiseInvalidated()
		{
			Action handler = Invalidated;
			if( handler != null )
			{
				handler();
			}
		}
	}
}
