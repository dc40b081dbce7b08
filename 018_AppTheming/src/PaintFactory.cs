/*
 * Fallback paint source that ignores the requested name: every colour is pink, every gradient has
 * pink stops at both 0 and 1, and every image is a new 40 by 20 pink bitmap with "Null" drawn in
 * blue.
 */
using Highlighting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace s4dti
{
	public class PaintFactory : IPaintFactory
	{
		public event Action ThemeChanged;
		public event Action<List<long>> ThemeIdsChanged;
		public IPaint GetColor(string name)
		{
			return new SolidColorPaint(Color.Pink);
		}
		public IGradientPaint GetGradient(string name)
		{
			return new GradientPaint(new LinearGradient(new List<Tuple<double, Color>>
			{
				new Tuple<double, Color>(0.0, Color.Pink),
				new Tuple<double, Color>(1.0, Color.Pink)
			}));
		}
		public IImagePaint GetImage(string name)
		{
			// Each call allocates a fresh bitmap that the returned ImagePaint holds. The font and
			// brush are disposed after drawing, and the Graphics is disposed last.
			Bitmap bitmap = new Bitmap(40, 20);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.Clear(Color.Pink);
			SolidBrush solidBrush = new SolidBrush(Color.Blue);
			Font font = new Font(FontFamily.GenericMonospace, 10f, FontStyle.Regular);
			graphics.DrawString("Null", font, solidBrush, 0f, 0f);
			font.Dispose();
			solidBrush.Dispose();
			graphics.Save();
			graphics.Dispose();
			return new ImagePaint(bitmap);
		}
	}
}
