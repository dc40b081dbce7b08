/*
 * Measures a label's text with GDI+ at a fixed font size of 10 on a small offscreen bitmap. It
 * returns the box normalized to font size 1 and placed relative to the label's anchor according to
 * Alignment. ObjectRenderer scales this box by the screen font size to position strings. An
 * instance owns its bitmap and Graphics, so Dispose must be called once measuring is done.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using S4.Core;
using Vector = S4.Core.Point2D;
using Geometry;

namespace App.Printing
{
    public class TextMeasurer : s4dtg.IBoundsSource, System.IDisposable
    {
        /// <summary>
        /// This 10×10 bitmap only backs a Graphics for MeasureString; its size does not limit how
        /// large the measured text can be.
        /// </summary>
        private readonly Bitmap measureImage;

        private readonly Graphics measureGraphics;

        private readonly FontFactory fontFactory;

        public TextMeasurer()
        {
            this.fontFactory = new FontFactory();
            Bitmap image = new Bitmap(10, 10);
            this.measureImage = image;
            this.measureGraphics = Graphics.FromImage(image);
        }

        public void Dispose()
        {
            // The Graphics is released before the bitmap it was created from.
            this.measureGraphics.Dispose();
            this.measureImage.Dispose();
        }

        public BoundingBox MeasureText(s4dtg.ILabel text)
        {
            // Measuring at size 10 and then dividing by 10 gives a size-1 box that callers scale
            // linearly.
            double referenceSize = 10.0;
            Font font = this.fontFactory.CreateFont(text.Bold, text.Italic, referenceSize, text.Font);
            SizeF size = this.measureGraphics.MeasureString(text.Text, font);
            font.Dispose();
            double left, top;
            // Example: cnctr with a 50×12 measurement gives left -25 and top 0, so after scaling
            // the box runs from (-2.5,0) to (2.5,1.2).
            switch (text.Alignment)
            {
                case s4dtg.LabelPosition.ncora:
                    left = 0.0;
                    top = 0.0;
                    break;
                case s4dtg.LabelPosition.cnctr:
                    left = (0.0 - size.Width) / 2f;
                    top = 0.0;
                    break;
                case s4dtg.LabelPosition.ncrte:
                    left = 0.0 - size.Width;
                    top = 0.0;
                    break;
                case s4dtg.LabelPosition.ncenr:
                    left = 0.0;
                    top = (0.0 - size.Height) / 2f;
                    break;
                case s4dtg.LabelPosition.clctr:
                    left = (0.0 - size.Width) / 2f;
                    top = (0.0 - size.Height) / 2f;
                    break;
                case s4dtg.LabelPosition.cenrt:
                    left = 0.0 - size.Width;
                    top = (0.0 - size.Height) / 2f;
                    break;
                case s4dtg.LabelPosition.csest:
                    left = 0.0;
                    top = 0.0 - size.Height;
                    break;
                case s4dtg.LabelPosition.cctop:
                    left = (0.0 - size.Width) / 2f;
                    top = 0.0 - size.Height;
                    break;
                case s4dtg.LabelPosition.csewt:
                    left = 0.0 - size.Width;
                    top = 0.0 - size.Height;
                    break;
                default:
                    throw new System.Exception("Unknown Alignment");
            }
            Vector min = new Vector(left, top);
            Vector max = new Vector(left, top) + new Vector((double)size.Width, (double)size.Height);
            return new BoundingBox(min * (1.0 / referenceSize), max * (1.0 / referenceSize));
        }
    }
}
