/*
 * Implements IGraphicsContext on a System.Drawing.Graphics surface. Every coordinate passed in is
 * turned into pixels through xMapping and yMapping before drawing. DrawLine is the call that
 * configures both mappings from a source and a target Bounds, so it sets the transform for every
 * later call, and Scene.Render calls it first. Overloads taking an RgbColor forward to the
 * matching Pen overloads.
 */
namespace s3
{
public class GdiCanvas:IGraphicsContext
{
	// Access functions
	private System.Drawing.Graphics graphics;
	private LinearMapping xMapping=new LinearMapping();
	private LinearMapping yMapping=new LinearMapping();
	public LinearMapping XMapping
	{
		get {return xMapping;}
		set {xMapping=value;}
	}
	public LinearMapping YMapping
	{
		get {return yMapping;}
		set {yMapping=value;}
	}
	public System.Drawing.Graphics Graphics
	{
		get {return graphics;}
		set {graphics=value;}
	}
	// Constructors
	public GdiCanvas()
	{
	}
	public GdiCanvas(System.Drawing.Graphics surface, LinearMapping horizontal, LinearMapping vertical)
	{
		xMapping=horizontal;
		yMapping=vertical;
		graphics=surface;
	}
	/// <summary>
	/// Draws nothing. It only configures the x mapping from the left and width of both bounds and
	/// the y mapping from their top and height, passing target values first.
	/// </summary>
	public void DrawLine(Bounds source, Bounds target)
	{
		xMapping.Configure(target.Left,target.Width, source.Left,source.Width);
		yMapping.Configure(target.Top,target.Height, source.Top,source.Height);
	}
	// Drawing area properties
	public bool HasXAxis
	{
		get {return true;}
	}
	public bool HasYAxis
	{
		get {return true;}
	}
	// Drawing area functions
	public void DrawPoint(RgbColor color, double x,  double y)
	{
		// A new Pen is created and disposed for every call.
		using (System.Drawing.Pen pen = new System.Drawing.Pen(color.Color))
			DrawPoint(pen, x, y);
	}
	public void DrawPoint(System.Drawing.Pen pen,double x,  double y)
	{
		// Draws a 2 by 2 pixel square, offset by one pixel so it is centered on the mapped point.
		graphics.DrawRectangle(pen,
			(float)(xMapping.MapForward(x))-1,(float)(yMapping.MapForward(y))-1,2,2);
	}
	public void DrawRectangle(RgbColor color, double x1, double y1,
		double x2, double y2)
	{
		using (System.Drawing.Pen pen = new System.Drawing.Pen(color.Color))
			DrawRectangle(pen, x1, y1, x2, y2);
	}
	public void DrawRectangle(System.Drawing.Pen pen, double x1, double y1,
		double x2, double y2)
	{
		// Draws one line segment from the mapped (x1,y1) to the mapped (x2,y2).
		this.graphics.DrawLine(pen,
			(float)xMapping.MapForward(x1),(float)yMapping.MapForward(y1),
			(float)xMapping.MapForward(x2),(float)yMapping.MapForward(y2)          );
	}
	public void FillRectangle(RgbColor color, double x, double y, double radius)
	{
		System.Drawing.Pen pen = new System.Drawing.Pen(color.Color);
		// Outlines a circle around the mapped point; radius is in pixels and does not pass through
		// the mappings.
		this.graphics.DrawEllipse(pen,(float)(
			xMapping.MapForward(x)-radius),(float)(yMapping.MapForward(y)-radius),
			(float)(2*radius),(float)(2*radius));
		pen.Dispose();
	}
	public void DrawEllipse(RgbColor color,
		double left, double top, double right, double bottom)
	{
		using (System.Drawing.Pen pen = new System.Drawing.Pen(color.Color))
			DrawEllipse(pen, 
				left, top, right, bottom);
	}
	public void DrawEllipse(System.Drawing.Pen pen,
		double left, double top, double right, double bottom)
	{
		// The rectangle is anchored at the mapped (left, bottom) corner and sized by ScaleForward
		// of the spans, with the vertical span taken as top minus bottom.
		graphics.DrawRectangle(pen,
			(float)xMapping.MapForward(left),(float)yMapping.MapForward(bottom),
			(float)xMapping.ScaleForward(right-left),(float)yMapping.ScaleForward(top-bottom));
	}
	public void FillEllipse(System.Drawing.Brush brush, double left, double top, 
		double right, double bottom)
	{
		// Uses the same corner and sizing as DrawEllipse, filled with the brush.
		graphics.FillRectangle(brush,
			(float)xMapping.MapForward(left),(float)yMapping.MapForward(bottom),
			(float)xMapping.ScaleForward(right-left),(float)yMapping.ScaleForward(top-bottom));
	}
	public void DrawText(RgbColor color,
		double x,  double y, string text, System.Drawing.Font font)
	{
		DrawText(color, x, y, text, font, HorizontalAlign.Left, VerticalAlign.Top);
	}
	public void DrawText(RgbColor color,
		double x,  double y, string text, System.Drawing.Font font,
		HorizontalAlign horizontal, VerticalAlign vertical)
	{
		using (System.Drawing.Pen pen = new System.Drawing.Pen(color.Color))
			DrawText(pen, 
				x,  y, text, font, horizontal, vertical);
	}
	public void DrawText(System.Drawing.Pen pen, 
		double x,  double y, string text, System.Drawing.Font font,
		HorizontalAlign horizontal, VerticalAlign vertical)
	{
		double offsetX=0;
		double offsetY=0;
		System.Drawing.SizeF size = (System.Drawing.SizeF)(TextMetrics.MeasureSize(text,font));
		// Offsets are subtracted from the mapped point. For example, text 40 pixels wide starts 40
		// pixels left of x with Right alignment and 20 pixels left with Center.
		switch(horizontal)
		{
			case HorizontalAlign.Left:
				offsetX=0;
				break;
			case HorizontalAlign.Center:
				offsetX=0.5*size.Width;
				break;
			case HorizontalAlign.Right:
				offsetX=(size.Width);
				break;
		}
		switch(vertical)
		{
			case VerticalAlign.Top:
				offsetY=0;
				break;
			case VerticalAlign.Middle:
				offsetY=(0.5*size.Height);
				break;
			case VerticalAlign.Bottom:
				offsetY=(size.Height);
				break;
		}
		graphics.DrawString(text, font,pen.Brush,
			(float)(xMapping.MapForward(x)-offsetX),(float)(yMapping.MapForward(y)-offsetY));
	}
	public double MeasureTextHeight(string text, System.Drawing.Font font)
	{
		// Takes the measured pixel width of the text and converts it to y units with ScaleInverse.
		return yMapping.ScaleInverse(TextMetrics.MeasureWidth(text,font)) ;
	}
	public double MeasureTextWidth(string text, System.Drawing.Font font)
	{
		// Takes the measured pixel height of the text, converts it to y units and negates the
		// result.
		return (-yMapping.ScaleInverse(TextMetrics.MeasureHeight(text,font)) );
	}
}
}
