/*
 * Shared drawing helpers for a WinForms charting GUI: nine text-alignment StringFormat objects,
 * two hand cursors loaded from embedded resources, text measurement on one off-screen Graphics, a
 * full-circle angle function, polyline path building, menu merge-index setup and color lightening
 * through HSL. Each cached object is built on first read of its property and then handed out as
 * the same shared instance, so disposing one returned to a caller would break every later user.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace S3.GUI
{
	public class Static
	{
		/// <summary>
		/// Each StringFormat field stays null until its matching property is first read; that
		/// property then fills it and returns the same object from then on.
		/// </summary>
		private static StringFormat _stringFormatCenterCenter;
		private static StringFormat _stringFormatCenterBottom;
		private static StringFormat _stringFormatCenterTop;
		private static StringFormat _stringFormatLeftTop;
		private static StringFormat _stringFormatLeftCenter;
		private static StringFormat _stringFormatLeftBottom;
		private static StringFormat _stringFormatRightTop;
		private static StringFormat _stringFormatRightCenter;
		private static StringFormat _stringFormatRightBottom;
		/// <summary>
		/// Backing field for GraphicsMeasure, the single context behind all three text-measuring
		/// methods.
		/// </summary>
		private static Graphics _graphicsMeasure;
		private static Cursor _cursorHand;
		private static Cursor _cursorHandClosed;
		/// <summary>
		/// Precomputed constants used by ATan2 for its axis cases and for wrapping negative angles.
		/// </summary>
		private static double _halfPi = Math.PI / 2;
		private static double _twoPi = 2 * Math.PI;

		/// <summary>
		/// Converts a PointF[] to a GraphicsPath
		/// </summary>
		/// <param name="points"></param>
		/// <returns></returns>
		public static GraphicsPath GetPathFromPointFArray(PointF[] points)
		{
			// A null array yields null rather than an empty path, so callers must check the
			// result.
			if (points == null)
				return null;

			GraphicsPath ret = new GraphicsPath();

			// Consecutive points are joined, so n points give n-1 segments: four points make three
			// lines, while zero or one point leaves the path empty.
			for (int k = 1; k < points.Length; k++)
				ret.AddLine(points[k - 1], points[k]);

			return ret;
		}

		public static void MergeStrip(ref ToolStripMenuItem target, ToolStripMenuItem source, ToolStripItem anchor)
		{
			// If the anchor is not in the source menu, IndexOf returns -1 and the target items get
			// merge indexes starting at 0; only MergeIndex is written here and no item is moved.
			int index = source.DropDownItems.IndexOf(anchor);

			int pos = index;

			// Target items are numbered right after the anchor: with the anchor at index 2, three
			// target items get 3, 4 and 5.
			for (int i = 0; i < target.DropDownItems.Count; i++)
				target.DropDownItems[i].MergeIndex = pos + i + 1;
		}

		/// <summary>
		/// Takes X before Y and returns an angle in [0, 2π) instead of (-π, π]. Both zero gives 0.
		/// Example: X=-1, Y=-1 takes the last branch, -π + Atan(1) = -3π/4, which is wrapped to
		/// 5π/4.
		/// </summary>
		public static double ATan2(double X, double Y)
		{
			double angle;

			if (X == 0 && Y == 0)
				angle = 0;
			else if (Y == 0)
			{
				if (X < 0)
					angle = Math.PI;
				else
					angle = 0;
			}
			else if (X == 0)
			{
				if (Y < 0)
					angle = -_halfPi;
				else
					angle = _halfPi;
			}
			else if (X > 0)
				angle = Math.Atan(Y / X);
			else
			{
				if (Y > 0)
					angle = Math.PI + Math.Atan(Y / X);
				else
					angle = -Math.PI + Math.Atan(Y / X);
			}

			// Moves negative results into the upper half of the range by adding one full turn.
			if (angle < 0)
				angle = angle + _twoPi;
			return angle;
		}

		public static int GetStringWidth(string text, Font font)
		{
			// The 1000-unit layout width wraps longer text onto more lines, and GenericTypographic
			// leaves out the default padding; Ceiling rounds up, so a width of 12.2 becomes 13.
			return (int) Math.Ceiling(GraphicsMeasure.MeasureString(text, font, 1000, StringFormat.GenericTypographic).Width);
		}

		public static int GetStringHeight(string text, Font font)
		{
			return (int) Math.Ceiling(GraphicsMeasure.MeasureString(text, font, 1000, StringFormat.GenericTypographic).Height);
		}

		public static Size GetStringSize(string text, Font font)
		{
			// Same measurement as the two methods above, with both sides rounded up: 40.1 by 14.6
			// becomes 41 by 15.
			SizeF sizeF = GraphicsMeasure.MeasureString(text, font, 1000, StringFormat.GenericTypographic);

			Size size = new Size((int) Math.Ceiling(sizeF.Width), (int) Math.Ceiling(sizeF.Height));

			return size;
		}

		private static Graphics GraphicsMeasure
		{
			get
			{
				if (_graphicsMeasure == null)
				{
					// The bitmap only supplies a device context, and its 100 by 100 size does not
					// limit what MeasureString reports.
					_graphicsMeasure = Graphics.FromImage(new Bitmap(100, 100));
					_graphicsMeasure.SmoothingMode = SmoothingMode.AntiAlias;
				}

				return _graphicsMeasure;
			}
		}

		public static StringFormat StringFormatLeftCenter
		{
			get
			{
				if (_stringFormatLeftCenter == null)
				{
					_stringFormatLeftCenter = new StringFormat();
					_stringFormatLeftCenter.Alignment = StringAlignment.Near;
					_stringFormatLeftCenter.LineAlignment = StringAlignment.Center;
				}

				return _stringFormatLeftCenter;
			}
		}

		public static StringFormat StringFormatLeftTop
		{
			get
			{
				if (_stringFormatLeftTop == null)
				{
					_stringFormatLeftTop = new StringFormat();
					_stringFormatLeftTop.Alignment = StringAlignment.Near;
					_stringFormatLeftTop.LineAlignment = StringAlignment.Near;
				}

				return _stringFormatLeftTop;
			}
		}

		public static StringFormat StringFormatLeftBottom
		{
			get
			{
				if (_stringFormatLeftBottom == null)
				{
					_stringFormatLeftBottom = new StringFormat();
					_stringFormatLeftBottom.Alignment = StringAlignment.Near;
					_stringFormatLeftBottom.LineAlignment = StringAlignment.Far;
				}

				return _stringFormatLeftBottom;
			}
		}

		public static StringFormat StringFormatCenterCenter
		{
			get
			{
				if (_stringFormatCenterCenter == null)
				{
					_stringFormatCenterCenter = new StringFormat();
					_stringFormatCenterCenter.Alignment = StringAlignment.Center;
					_stringFormatCenterCenter.LineAlignment = StringAlignment.Center;
				}

				return _stringFormatCenterCenter;
			}
		}

		public static StringFormat StringFormatCenterTop
		{
			get
			{
				if (_stringFormatCenterTop == null)
				{
					_stringFormatCenterTop = new StringFormat();
					_stringFormatCenterTop.Alignment = StringAlignment.Center;
					_stringFormatCenterTop.LineAlignment = StringAlignment.Near;
				}

				return _stringFormatCenterTop;
			}
		}

		public static StringFormat StringFormatCenterBottom
		{
			get
			{
				if (_stringFormatCenterBottom == null)
				{
					_stringFormatCenterBottom = new StringFormat();
					_stringFormatCenterBottom.Alignment = StringAlignment.Center;
					_stringFormatCenterBottom.LineAlignment = StringAlignment.Far;
				}

				return _stringFormatCenterBottom;
			}
		}

		public static StringFormat StringFormatRightBottom
		{
			get
			{
				if (_stringFormatRightBottom == null)
				{
					_stringFormatRightBottom = new StringFormat();
					_stringFormatRightBottom.Alignment = StringAlignment.Far;
					_stringFormatRightBottom.LineAlignment = StringAlignment.Far;
				}

				return _stringFormatRightBottom;
			}
		}

		public static StringFormat StringFormatRightCenter
		{
			get
			{
				if (_stringFormatRightCenter == null)
				{
					_stringFormatRightCenter = new StringFormat();
					_stringFormatRightCenter.Alignment = StringAlignment.Far;
					_stringFormatRightCenter.LineAlignment = StringAlignment.Center;
				}

				return _stringFormatRightCenter;
			}
		}

		public static StringFormat StringFormatRightTop
		{
			get
			{
				if (_stringFormatRightTop == null)
				{
					_stringFormatRightTop = new StringFormat();
					_stringFormatRightTop.Alignment = StringAlignment.Far;
					_stringFormatRightTop.LineAlignment = StringAlignment.Near;
				}

				return _stringFormatRightTop;
			}
		}

		public static Cursor CursorHand
		{
			get
			{
				if (_cursorHand == null)
				{
					// This constructor loads the cursor from a manifest resource whose name is
					// resolved relative to the namespace of the given type.
					_cursorHand = new Cursor(typeof(Static), "Resources.CursorHand.cur");
				}

				return _cursorHand;
			}
		}

		public static Cursor CursorHandClosed
		{
			get
			{
				if (_cursorHandClosed == null)
				{
					_cursorHandClosed = new Cursor(typeof(Static), "Resources.CursorHandClosed.cur");
				}

				return _cursorHandClosed;
			}
		}

		//***************************** Color Methods ******************************

		public static Color GetBrighterColor(System.Drawing.Color someColor, double brightnessChangeFactor)
		{
			Charting.RgbToHslConverter conv = new Charting.RgbToHslConverter();

			// The factor is added straight to the HSL lightness, so a negative factor darkens the
			// color.
			Charting.HslColor aHwbColor = conv.ToHsl(someColor);

            aHwbColor.Lightness += (decimal)brightnessChangeFactor;

			Charting.HslToRgbConverter conv2 = new Charting.HslToRgbConverter();

			Color ret = conv2.ToColor(aHwbColor);

			// Alpha is taken from the input color, so only the RGB channels of the converted color
			// are kept.
			return Color.FromArgb(someColor.A, ret.R, ret.G, ret.B);
		}
	}
}
