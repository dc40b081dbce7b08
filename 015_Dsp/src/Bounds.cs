/*
 * An axis-aligned rectangle stored as left, top, width and height. Right and Bottom are worked out
 * on every read, so setting Width or Height moves them.
 */
namespace s3
{
public struct Bounds
{
	private double left;
	private double top;
	private double width;
	private double height;
	// Simple access
	public double Left
	{
		get {return left;}
		set {left=value;}
	}
	public double Right
	{
		get {return left+width;}
	}
	public double Top
	{
		get {return top;}
		set {top=value;}
	}
	public double Bottom
	{
		get {return top+height;}
	}
	public double Width
	{
		get {return width;}
		set {width=value;}
	}
	public double Height
	{
		get {return height;}
		set {height=value;}
	}
	// Constructor
	public Bounds(double x, double y, double w, double h)
	{
		left=x;
		top=y;
		width=w;
		height=h;
	}
}
}
