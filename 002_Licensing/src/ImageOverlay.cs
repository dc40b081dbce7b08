using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using S4.Core;
using Geometry;
using BRASATRA.Focus.Model;


namespace Licensing
{
    /// <summary>
    /// A class containing a background image place on the district overview
    /// </summary>
    class ImageOverlay : Persistence2.IPersistable
    {
        /// <summary>
        /// Stored as given; the Opacity getter clamps it to 0..100 on read, but GetOpacityImage
        /// receives its value from the caller.
        /// </summary>
        int m_Opacity;                                      // Opacity
        Point m_PointA;                                     // Pixel position of point A
        Point m_PointB;                                     // Pixel position of second point B
        float m_Distance;                                   // Distance between this two points
        PointF m_RealPositionA;                             // Real position of point A
        Bitmap m_Image;                                     // Bitmap of the image
        byte[] m_RawData;                                   // Raw data of the original image
        Bitmap m_CachedBitmap;                              // Bitmap with alpha applied as well
        /// <summary>
        /// Starts at -1 so the first call to GetOpacityImage always builds the cached bitmap.
        /// </summary>
        int m_CachedOpacity = -1;                           // Opacity of the image with m_CachedBitmap as previous time
        bool m_CacheValid;                                  // Indicates if the cached bitmap is still valid

        /// <summary>
        /// Gets the identity of this overlay
        /// </summary>
        public EventRunner.ObjectId Id
        {
            get { return m_Id; }
        }
        EventRunner.ObjectId m_Id = new EventRunner.ObjectId();

        /// <summary>
        /// Gets the map coordinates covered by the image
        /// </summary>
        public RectangleF CoveredArea
        {
            get
            {
                // Map units per image pixel. Example: Distance 50 with Compare giving 100 for A
                // and B yields a scale of 0.5. The result is only meaningful while IsEmpty is
                // false, because A equal to B makes the divisor the measure of a single point.
                float scale = m_Distance / global::Geometry.GeometryMath.PointDistance(m_PointA, m_PointB);
                float width = m_Image.Width * scale;
                float height = m_Image.Height * scale;

                // The image is anchored so that pixel A lands on RealPositionPointA. Example: an
                // 800x600 image at scale 0.5 covers 400x300; with A at pixel (200,100) and real
                // (10,20), the left edge is 10-100 = -90 and the top edge is 20-50 = -30.
                float left = m_RealPositionA.X - m_PointA.X * scale;
                float top = m_RealPositionA.Y - m_PointA.Y * scale;
                return new RectangleF(left, top, width, height);
            }
        }

        /// <summary>
        /// Gets whether this is empty or not.
        /// </summary>
        public bool IsEmpty
        {
            // If no image has been loaded or if the points reference the same point, then it's meaningless, so we call that empty.
            get
            {
                // Both a zero distance and coincident points leave no usable scale for
                // CoveredArea.
                return m_Image == null || m_Distance <= 0.0f || m_PointA.Equals(m_PointB);
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the image (0-100)
        /// </summary>
        public int Opacity
        {
            get { return Math.Max(0, Math.Min(100, m_Opacity)); }
            set { m_Opacity = value; RaiseChanged(); }
        }

        /// <summary>
        /// Gets or sets the pixelposition of point A, where the map coordinate should be pointed to (handle)
        /// </summary>
        public Point PointA
        {
            get { return m_PointA; }
            set { m_PointA = value; RaiseChanged(); }
        }

        /// <summary>
        /// Gets or sets the pixel position of point B.
        /// </summary>
        public Point PointB
        {
            get { return m_PointB; }
            set { m_PointB = value; RaiseChanged(); }
        }

        /// <summary>
        /// Gets the map coordinate of point A.
        /// </summary>
        public PointF RealPositionPointA
        {
            get { return m_RealPositionA; }
        }

        /// <summary>
        /// Gets the distance between the two points in map coordinates
        /// </summary>
        public float Distance
        {
            get { return m_Distance; }
            set
            {
                // Only a real change raises Changed, so setting the same distance does not trigger
                // a map update.
                if (m_Distance != value)
                {
                    m_Distance = value;
                    RaiseChanged();
                }
            }
        }
        
        /// <summary>
        /// Gets the stored image
        /// </summary>
        public Bitmap Image
        {
            get { return m_Image; }
            set
            {
                // SetImage already invalidates the cache. Clearing the flag again after
                // RaiseChanged also covers handlers that rebuild the cache during the event.
                m_RawData = null;
                SetImage(value);
                RaiseChanged();
                m_CacheValid = false;
            }
        }

        // Implementation

        /// <summary>
        /// An event that is raised when some changes and the map has to be updated
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Resets this instance back to it's initial state
        /// </summary>
        public void Clear()
        {
            // Clear raises Changed only when the overlay was not already empty. Opacity and the
            // raw data are kept.
            bool wasEmpty = IsEmpty;
            m_Image = null;
            m_PointA = Point.Empty;
            m_PointB = Point.Empty;
            m_Distance = 0.0f;
            m_RealPositionA = PointF.Empty;
            if (!wasEmpty)
            {
                RaiseChanged();
            }
        }

        /// <summary>
        /// Clones this instance
        /// </summary>
        /// <returns>A clone of this instance</returns>
        public ImageOverlay Clone()
        {
            ImageOverlay clone = new ImageOverlay();
            CopyTo(clone);
            return clone;
        }

        /// <summary>
        /// Clones this instance into the given instance
        /// </summary>
        /// <param name="clone">the clone of this instance</param>
        public void CopyTo(ImageOverlay clone)
        {
            clone.m_Opacity = m_Opacity;
            clone.m_PointA = m_PointA;
            clone.m_PointB = m_PointB;
            clone.m_Distance = m_Distance;
            clone.m_RealPositionA = m_RealPositionA;
            // The bitmap is cloned so each instance owns its own image. The raw bytes are shared
            // by reference and only ever replaced, never modified.
            clone.m_Image = m_Image == null ? null : (Bitmap)m_Image.Clone();
            clone.m_RawData = m_RawData;
            clone.m_CacheValid = false;

            // Raises Changed on the target, not on this instance.
            clone.RaiseChanged();
        }

        /// <summary>
        /// Loads a new backgrond image from the specified disk location
        /// </summary>
        /// <param name="path">The file to load</param>
        public bool LoadFromFile(string path)
        {
            try
            {
                // The file bytes are kept so Save can store the original file instead of a
                // re-encoded image.
                byte[] rawData = File.ReadAllBytes(path);
                Bitmap bitmap = new Bitmap(new MemoryStream(rawData));
                // Images of width or height 1 are rejected because point B would coincide with
                // point A, which leaves a zero distance.
                if (bitmap.Width > 1 && bitmap.Height > 1)
                {
                    m_RawData = rawData;
                    SetImage(bitmap);
                    // Defaults: A at the top-left pixel, mapped to map origin (0,0), and B at the
                    // top-right pixel. Distance equals the pixel measure, so the scale starts at 1
                    // map unit per pixel.
                    m_PointA = new Point(0, 0);
                    m_RealPositionA = new PointF(0, 0);
                    m_PointB = new Point(m_Image.Width - 1, 0);
                    m_Distance = global::Geometry.GeometryMath.PointDistance(m_PointA, m_PointB);
                    m_Opacity = 80;
                    RaiseChanged();
                    return true;
                }
                bitmap.Dispose();
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Saves this instance to the given configuration file
        /// </summary>
        /// <param name="stream">the stream to save to</param>
        /// <param name="constPrefix">The prefix of all elements related to this item</param>
        public void Save(Persistence2.IValueStore stream, string constPrefix)
        {
            // The IsEmpty flag written here is tested only for an image being present, not for the
            // IsEmpty property.
            if (m_Image != null)
            {
                stream.SetValue(constPrefix + ".IsEmpty", 0);
                stream.SetValue(constPrefix + ".Opacity", m_Opacity);
                stream.SetValue(constPrefix + ".PointA.X", m_PointA.X);
                stream.SetValue(constPrefix + ".PointA.Y", m_PointA.Y);
                stream.SetValue(constPrefix + ".PointB.X", m_PointB.X);
                stream.SetValue(constPrefix + ".PointB.Y", m_PointB.Y);
                stream.SetValue(constPrefix + ".RealPositionPointA.X", m_RealPositionA.X);
                stream.SetValue(constPrefix + ".RealPositionPointA.Y", m_RealPositionA.Y);
                stream.SetValue(constPrefix + ".Distance", m_Distance);
                // Raw bytes take precedence; the encoded-string form is written only for images
                // that did not come from a file.
                if (m_RawData != null)
                {
                    stream.SetValue(constPrefix + ".RawImage", m_RawData);
                }
                else
                {
                    stream.SetValue(constPrefix + ".Image", Persistence2.PropertyStore.ImageToString(m_Image));
                }
            }
            else
            {
                stream.SetValue(constPrefix + ".IsEmpty", 1);
            }
        }

        /// <summary>
        /// Loads this instance from the given configuration file
        /// </summary>
        /// <param name="stream">The stream to load from</param>
        /// <param name="constPrefix">The prefix of all elements related to this item</param>
        public void Load(Persistence2.IValueStore stream, string constPrefix)
        {
            // When the key is missing, the current state decides whether the instance counts as
            // empty.
            if (stream.GetValue(constPrefix + ".IsEmpty", m_Image == null ? 1 : 0) == 1)
            {
                Clear();
            }
            else
            {
                m_RawData = stream.GetValue(constPrefix + ".RawImage", (byte[])null);

                if (m_RawData != null)
                {
                    MemoryStream memory = new MemoryStream(m_RawData);
                    // The pixels are copied into a new bitmap and the decoded one is disposed, so
                    // the kept image does not depend on the memory stream it was read from.
                    Bitmap bitmap = new Bitmap(memory);
                    SetImage(new Bitmap(bitmap));
                    bitmap.Dispose();
                    memory.Close();
                }
                else
                {
                    string imageText = stream.GetValue(constPrefix + ".Image", "");
                    if (imageText != "")
                    {
                        try
                        {
                            SetImage(Persistence2.PropertyStore.StringToImage(imageText));
                        }
                        catch
                        {
                        }
                    }
                }

                // Every missing value falls back to the current field, so a partial store keeps
                // the existing settings.
                m_Opacity = stream.GetValue(constPrefix + ".Opacity", m_Opacity);
                int x = stream.GetValue(constPrefix + ".PointA.X", m_PointA.X);
                int y = stream.GetValue(constPrefix + ".PointA.Y", m_PointA.Y);
                m_PointA = new Point(x, y); 
                x = stream.GetValue(constPrefix + ".PointB.X", m_PointB.X);
                y = stream.GetValue(constPrefix + ".PointB.Y", m_PointB.Y);
                m_PointB = new Point(x, y);
                float realX = stream.GetValue(constPrefix + ".RealPositionPointA.X", m_RealPositionA.X);
                float realY = stream.GetValue(constPrefix + ".RealPositionPointA.Y", m_RealPositionA.Y);
                m_RealPositionA = new PointF(realX, realY); 
                m_Distance = stream.GetValue(constPrefix + ".Distance", m_Distance);
            }
            RaiseChanged();
        }

        /// <summary>
        /// Moves this map with the given horizontal and vertical amount
        /// </summary>
        /// <param name="horizontal">the amount of pixels the horizontal movement is</param>
        /// <param name="vertical">the amount of pixels the vertical movement is</param>
        public void MoveRealPosition(float horizontal, float vertical)
        {
            // The position is subtracted, so a positive movement shifts the anchor toward lower
            // map coordinates.
            m_RealPositionA.X -= horizontal;
            m_RealPositionA.Y -= vertical;
            if (horizontal != 0 || vertical != 0)
            {
                RaiseChanged();
            }
        }

        /// <summary>
        /// Moves the map so the specified posotion will be in the lower left corner of the district overview
        /// </summary>
        /// <param name="toTheX">The x position to move to</param>
        /// <param name="toTheY">The y position to move to</param>
        public void SetRealPosition(float toTheX, float toTheY)
        {
            if (m_RealPositionA.X != toTheX || m_RealPositionA.Y != toTheY)
            {
                m_RealPositionA = new PointF(toTheX, toTheY);
                RaiseChanged();
            }
        }

        /// <summary>
        /// Changes the pixel position of the first (handle) point
        /// </summary>
        /// <param name="x">the new x position</param>
        /// <param name="y">the new y position</param>
        public void SetPointA(int x, int y)
        {
            if ((x != m_PointA.X || y != m_PointA.Y) && (x != m_PointB.X || y != m_PointB.Y))
            {
                // The scale is captured before A moves so that it stays constant.
                float scale = m_Distance / global::Geometry.GeometryMath.PointDistance(m_PointA, m_PointB);
                // This must run before m_PointA is updated: PixelToReal uses the old anchor, so
                // the image stays still on the map while the handle moves.
                m_RealPositionA = PixelToReal(new Point(x, y));
                m_PointA = new Point(x, y);
                m_Distance = global::Geometry.GeometryMath.PointDistance(m_PointA, m_PointB) * scale;
                RaiseChanged();
            }
        }

        /// <summary>
        /// Changes the pixel position of the second point
        /// </summary>
        /// <param name="x">the x cordintae to move to</param>
        /// <param name="y">the y coordinate to move to</param>
        public void SetPointB(int x, int y)
        {
            if ((x != m_PointB.X || y != m_PointB.Y) && (x != m_PointA.X || y != m_PointA.Y))
            {
                // Moving B keeps both the scale and the anchor. Only the distance follows the new
                // pixel measure between A and B.
                float scale = m_Distance / global::Geometry.GeometryMath.PointDistance(m_PointA, m_PointB);
                m_PointB = new Point(x, y);
                m_Distance = global::Geometry.GeometryMath.PointDistance(m_PointA, m_PointB) * scale;
                RaiseChanged();
            }
        }

        public Bitmap GetOpacityImage(int opacity)
        {
            if (m_Image == null)
            {
                return null;
            }
            // The bitmap is rebuilt only when the requested opacity differs from the cached one or
            // the image was replaced. A caller passing a changing opacity rebuilds it on every
            // call.
            if (m_CachedBitmap == null || m_CachedOpacity != opacity || !m_CacheValid)
            {
                // A premultiplied ARGB target, blank except where the image is drawn.
                if (m_CachedBitmap != null)
                {
                    m_CachedBitmap.Dispose();
                }
                m_CachedBitmap = new Bitmap(m_Image.Width, m_Image.Height, PixelFormat.Format32bppPArgb);
                m_CacheValid = true;
                m_CachedOpacity = opacity;

				// Create an ImageAttributes object and set its color matrix.
                ImageAttributes attributes = new ImageAttributes();
                // Identity matrix except for alpha, which is scaled by opacity/100. Example: 80
                // draws the image at 0.8 alpha.
                attributes.SetColorMatrix(new ColorMatrix(new float[][] { new float[] { 1, 0, 0, 0, 0 },
			                                                     new float[] { 0, 1, 0, 0, 0 },
			                                                     new float[] { 0, 0, 1, 0, 0 },
			                                                     new float[] { 0, 0, 0, opacity / 100.0f, 0 },
			                                                     new float[] { 0, 0, 0, 0, 1 } }));

                    GraphicsUnit unit = GraphicsUnit.World;
                    using (Graphics graphics = Graphics.FromImage(m_CachedBitmap))
                    {
                        graphics.DrawImage(m_Image,
                            new PointF[] 
                        { 
                            new PointF(0,0), 
                            new PointF(m_Image.Width - 1, 0), 
                            new PointF(0, m_Image.Height - 1), 
                        }, m_Image.GetBounds(ref unit), unit,
                            attributes);
                    }
                    attributes.Dispose();
            }
            return m_CachedBitmap;
        }

        /// <summary>
        /// Called when the image has been changed (so the map needs to be updated too)
        /// </summary>
        public void RaiseChanged()
        {
            // The delegate is copied first so that a handler unsubscribing between the check and
            // the call cannot cause a null call.
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }


        // Implementation
        void SetImage(Bitmap image)
        {
            m_Image = image;
            m_CacheValid = false;
        }

        PointF PixelToReal(Point pixel)
        {
            RectangleF area = CoveredArea;
            // Pixel to map conversion. Example: pixel 400 of an 800-wide image covering 400 units
            // starting at -90 gives -90 + 0.5*400 = 110.
            return new PointF(area.X + pixel.X / (float)m_Image.Width * area.Width, area.Y + pixel.Y / (float)m_Image.Height * area.Height);
        }
	}
}
