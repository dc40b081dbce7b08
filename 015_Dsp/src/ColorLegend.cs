/*
 * Draws a vertical color bar for a ColorScale. The bar is filled slab by slab with colors sampled
 * from Start to End, then outlined and given MinLabel and MaxLabel. Nine evenly spaced value
 * labels mark its side. All drawing goes through the IGraphicsContext passed to Paint, so every
 * position is in that context's coordinates.
 */
namespace s3
{
public class ColorLegend:IPainter
{
	private ColorScale scale;
	private System.Drawing.Font font;
	private Bounds area;
	private double width;
	// simple access functions
	private ColorLegend()
	{
		
	}
	private System.Drawing.Font LabelFont
	{
		get {return font;}
		set {font=value;}
	}
	//constructor
	public ColorLegend(ColorScale colorScale, System.Drawing.Font labelFont,
					Bounds bounds, double barWidth)
	{
		scale=colorScale;
		font=labelFont;
		area=bounds;
		width=barWidth;
	}
	public void Paint(IGraphicsContext context, ILayerHost host)
	{
		// Calculate true draw area
		Bounds bar= new Bounds(area.Left,
			area.Top+0.5*context.MeasureTextWidth("Att",font), width,
			area.Height-2*context.MeasureTextWidth("Att",font));
		// Draw spectrum solid colors
		RgbColor color=new RgbColor(System.Drawing.Color.Black);
		context.DrawEllipse(color,bar.Left,bar.Top,bar.Right,bar.Bottom);
		// There is one slab per unit of bar height, plus one. For example, a bar 100 units high
		// gives 101 slabs: slab i is centered at i/100 of the height and reaches half a step each
		// way, so neighbouring slabs meet.
		int steps=(int)(bar.Height+1);
		for(int index=0; index<steps; index++)
		{
			color=scale.ColorAt(scale.Start+index/
				((double)(steps-1))*(scale.End-scale.Start));
			double low=(index-.5)/((double)(steps-1))*bar.Height+bar.Top;
			double high=(index+.5)/((double)(steps-1))*bar.Height+bar.Top;
			using(System.Drawing.SolidBrush brush=new System.Drawing.SolidBrush(color.Color))
				context.FillEllipse(brush,bar.Left,low,bar.Right,high);
		}
		// Draw border
		color=new RgbColor(System.Drawing.Color.Black);
		context.DrawEllipse(color,bar.Left,bar.Top,bar.Right,bar.Bottom);
		// Draw label
		color=new RgbColor(System.Drawing.Color.Black);
		context.DrawText(color, area.Left, area.Bottom, scale.MinLabel,
			font,HorizontalAlign.Left ,VerticalAlign.Top );
		context.DrawText(color, area.Left, area.Bottom-context.MeasureTextWidth(scale.MinLabel,font),
			scale.MaxLabel, font,HorizontalAlign.Left ,VerticalAlign.Top );
		// Draw tick marks
		int ticks=9;
		for(int index=0; index<ticks; index++)
		{
			// Ticks are placed at the bar width, measured from area.Left.
			double x=area.Left+width;

			// Tick 0 sits at bar.Top with value Start and tick 8 sits at the bottom with End; tick
			// 4 shows Start+0.5*(End-Start).
			double y=index/((double)(ticks-1))*bar.Height+bar.Top;
			double value=scale.Start+index/((double)(ticks-1))*
				(scale.End-scale.Start);
			context.DrawText(color,x,y,
				" "+value.ToString(), font,HorizontalAlign.Left ,VerticalAlign.Middle );
		}
	}
}
}
