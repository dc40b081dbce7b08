/*
 * Maps x onto y along the line through (xStart, yStart) with slope yRange/xRange, and maps y back
 * to x with the reciprocal slope; the Scale methods apply only the slope, for differences. For
 * xStart 0, xRange 10, yStart 100, yRange 50, MapForward(4) is 120 and MapInverse(120) is 4.
 */
namespace s3
{
public class LinearMapping
{
	private double ySpan;
	private double yOrigin;
	private double xSpan;
	private double xOrigin;
	private double slope;
	private double inverseSlope;
	
	public LinearMapping()
	{
	}
	
	public LinearMapping(double xStart,double xRange,double yStart,double yRange)
	{
		Configure(xStart,xRange,yStart,yRange);
	}
	
	public void Configure(double xStart,double xRange,double yStart,double yRange)
	{
		ySpan=(double) (yRange);
		yOrigin=(double) (yStart);
		xSpan=(double) (xRange);
		xOrigin=(double) (xStart);
		slope=(double) (ySpan/xSpan); // x f(x)
		inverseSlope=(double) (xSpan/ySpan); // y g(y)
	}
	
	public double MapForward(double x)
	{
		return (double) (yOrigin+slope*(x-xOrigin));
	}
	
	public double ScaleForward(double x)
	{
		return (double) (slope*x);
	}
	
	public double MapInverse(double y)
	{
		return (double) (xOrigin+inverseSlope*(y-yOrigin));
	}
	
	public double ScaleInverse(double y)
	{
		return (double) (inverseSlope*y);
	}

}
}
