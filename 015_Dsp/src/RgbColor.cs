/*
 * Wraps a System.Drawing.Color and converts between it and channel values given as fractions from
 * 0 to 1.
 */
namespace s3
{
public struct RgbColor
{
	private System.Drawing.Color color;
	public RgbColor(int argb)
	{
		this.color=System.Drawing.Color.FromArgb(argb);
	}
	public RgbColor(double red, double green, double blue)
	{
		// Channels are scaled by 255 and truncated, so 0.5 becomes 127. A fraction outside 0 to 1
		// gives a component outside 0 to 255, which FromArgb rejects with an ArgumentException.
		this.color=System.Drawing.Color.FromArgb(255,(int)(red*255), 
				(int)(green*255), (int)(blue*255));
	}
	public RgbColor(double alpha, double red, double green, double blue)
	{
		this.color=System.Drawing.Color.FromArgb((int)(alpha*255), 
				(int)(red*255), (int)(green*255), (int)(blue*255));
	}
	public RgbColor(System.Drawing.Color value)
	{
		this.color=value;
	}
	public int ArgbValue
	{ 
		get
		{
			return color.ToArgb();
		}
		set
		{
			this.color=System.Drawing.Color.FromArgb(value);
		}
	}
	public System.Drawing.Color Color
	{
		get 
		{
			return this.color;
		}
		set
		{
			this.color = value;
		}
	}
	public double Red
	{
		get 
		{
			return (double)(this.color.R)/(255);
		}
	}
	public double Green
	{
		get 
		{
			return (double)(this.color.G)/(255);
		}
	}
	public double Blue
	{
		get 
		{
			return (double)(this.color.B)/(255);
		}
	}
	public double Alpha
	{
		get 
		{
			return (double)(this.color.A)/(255);
		}
	}
	public float[] Rgb
	{
		get 
		{
			// A new array is built on each read, in red, green, blue order.
			float[] x = new float[3];
			x[0] = (float)(this.color.R)/255;
			x[1] = (float)(this.color.G)/255;
			x[2] = (float)(this.color.B)/255;
			return x;
		}
	}
}
}
