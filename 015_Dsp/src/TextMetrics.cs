/*
 * Static helpers for measuring text and for shared drawing objects. All measurement runs on one
 * Graphics made from a 100 by 100 bitmap on first use and then kept. Each StringFormat property
 * likewise creates its format on first read and returns that same instance afterwards.
 */
using System;
namespace s3
{
public class TextMetrics
{
	private static System.Drawing.StringFormat leftFormat=null;
	private static System.Drawing.StringFormat rightFormat=null;
	private static System.Drawing.StringFormat bottomFormat=null;
	private static System.Drawing.StringFormat topFormat=null;
	private static System.Drawing.StringFormat centerFormat=null;
	private static System.Drawing.Graphics measureGraphics=null;
	public static System.Drawing.Drawing2D.GraphicsPath 
		ToPath(System.Drawing.PointF[] points)
	{
		// Assemble graphics path object
		System.Drawing.Drawing2D.GraphicsPath path= 
			new System.Drawing.Drawing2D.GraphicsPath();
		// Joins each consecutive pair of points with a line, so fewer than two points give an
		// empty path.
		for(int index=1; index<points.Length; index++)
		{
			path.AddLine(points[index-1],points[index]);
		}
		return path;
	}
	public static int MeasureWidth(string text, System.Drawing.Font font)
	{
		// Sizes are rounded up to whole pixels; a measured width of 37.2 returns 38.
		return (int)Math.Ceiling(MeasureGraphics.MeasureString(text, font).Width);
	}
	public static int MeasureHeight(string text, System.Drawing.Font font)
	{
		return (int)Math.Ceiling(MeasureGraphics.MeasureString(text, font).Height);
	}
	public static System.Drawing.Size 
		MeasureSize(string text, System.Drawing.Font font)
	{
		System.Drawing.SizeF measured = MeasureGraphics.MeasureString(text, font);
		System.Drawing.Size size = new System.Drawing.Size(
			(int)(Math.Ceiling(measured.Width)),
			(int)(Math.Ceiling(measured.Height)) );
		return size;
	}
	private static System.Drawing.Graphics MeasureGraphics
	{
		get 
		{
			if (measureGraphics==null)
			{
				measureGraphics = System.Drawing.Graphics.
				FromImage(new System.Drawing.Bitmap(100,100));
			}
			return measureGraphics;
		}
	}
	/// <summary>
	/// Every caller gets the same shared format, so changing its properties changes it for all
	/// later users.
	/// </summary>
	public static System.Drawing.StringFormat RightFormat
	{
		get 
		{
			if(rightFormat==null)
			{
				rightFormat = new System.Drawing.StringFormat();
				// Far alignment with centered lines puts text to the left of the anchor point,
				// centered vertically.
				rightFormat.Alignment=System.Drawing.StringAlignment.Far;
				rightFormat.LineAlignment=System.Drawing.StringAlignment.Center;
			}
			return rightFormat;
		}
	}
	public static System.Drawing.StringFormat LeftFormat
	{
		get 
		{
			if(leftFormat==null)
			{
				leftFormat = new System.Drawing.StringFormat();
				leftFormat.Alignment=System.Drawing.StringAlignment.Near;
				leftFormat.LineAlignment=System.Drawing.StringAlignment.Center;
			}
			return leftFormat;
		}
	}
	public static System.Drawing.StringFormat BottomFormat
	{
		get 
		{
			if(bottomFormat==null)
			{
				bottomFormat = new System.Drawing.StringFormat();
				// Centered horizontally and aligned Far vertically, so the text sits above the
				// anchor point.
				bottomFormat.Alignment=System.Drawing.StringAlignment.Center;
				bottomFormat.LineAlignment=System.Drawing.StringAlignment.Far;
			}
			return bottomFormat;
		}
	}
	public static System.Drawing.StringFormat CenterFormat
	{
		get 
		{
			if(centerFormat==null)
			{
				centerFormat = new System.Drawing.StringFormat();
				centerFormat.Alignment=System.Drawing.StringAlignment.Center;
				centerFormat.LineAlignment=System.Drawing.StringAlignment.Center;
			}
			return centerFormat;
		}
	}
	public static System.Drawing.StringFormat TopFormat
	{
		get 
		{
			if(topFormat==null)
			{
				topFormat = new System.Drawing.StringFormat();
				// Centered horizontally with Near line alignment, so the text hangs below the
				// anchor point.
				topFormat.Alignment=System.Drawing.StringAlignment.Center;
				topFormat.LineAlignment=System.Drawing.StringAlignment.Near;
			}
			return topFormat;
		}
	}
}
}
