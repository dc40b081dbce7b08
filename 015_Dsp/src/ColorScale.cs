/*
 * Maps a numeric level to a color by normalizing it between Min and Max and running it through a
 * ramp from black through blue, green and red to white. Start and End are only stored for callers
 * that sample the scale, and neither constructor sets them.
 */
namespace s3
{
public class ColorScale
{
	private double min=0;
	private double max=0;
	private double start=0;
	private double end=0;
	private string minLabel="";
	private string maxLabel="";
	// Simple access
	public string MinLabel
	{
		get {return minLabel;}
		set {minLabel=value;}
	}
	public string MaxLabel
	{
		get {return maxLabel;}
		set {maxLabel=value;}
	}
	public double Min
	{
		get {return min;}
		set {min=value;}
	}
	public double Max
	{
		get {return max;}
		set {max=value;}
	}
	public double Start
	{
		get {return start;}
		set {start=value;}
	}
	public double End
	{
		get {return end;}
		set {end=value;}
	}
	// Constructors
	public ColorScale()
	{
		
	}
	public ColorScale(string lowLabel,string highLabel, double low, double high)
	{
		minLabel=lowLabel;
		maxLabel=highLabel;
		max=high;
		min=low;
	}
	// Return color from level
	public RgbColor ColorAt(double level)
	{
		int band;
		// Normalize height
		level=((level)-min)/(max-min);
		if(level<0)
		{
			level=0;
		}
		if(level>1)
		{
			level=1;
		}
		// Calculate colors
		double blue=0;
		double green=0;
		double red=0;
		// The ramp has four bands of a quarter each. For example, normalized 0.6 gives band 2 with
		// fraction 0.4, so red is 0.4 and green 0.6. A level of exactly 1 gives band 4 and falls
		// to the white branch.
		band=(int)(level*4);
		level=level*4-band;
		if(band>=0 && band<4)
		{
			if(band<1)
			{
				blue=level;
			}
			else if(band<2)
			{
				green=level;
				blue=1-level;
			}
			else if(band<3)
			{
				red=level;
				green=1-level;
			}
			else if(band<4)
			{
				red=1;
				green=level;
				blue=level;
			}
		}
		else
		{
			red=1;
			green=1;
			blue=1;
		}
		return new RgbColor(red,green,blue);
	}
}
}
