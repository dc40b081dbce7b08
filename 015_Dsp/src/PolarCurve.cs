/*
 * Holds one radius per angle and turns the radii into points of a closed curve in the XZ plane.
 * The points are rebuilt only after the radii change. Normalize and Remap rescale the radii in
 * place and mark the points for rebuilding, and Receive builds them if needed before rotating
 * them.
 */
using System;
namespace s3
{
public class PolarCurve:IReceiver
{
	private double[] radii;
	private Point3D[] points;
	private bool dirty=true;
	// Access functions
	protected internal double[] Radii
	{
		get {return radii;}
		set {radii=value; dirty=true;}
	}
	protected internal Point3D[] Points
	{
		get {return points;}
		set {points=value;}
	}
	protected internal PolarCurve()
	{

	}
	// Constructors
	public PolarCurve(int count)
	{
		radii=new double[count];
	}
	// Radius functions
	public void SetRadius(int index, double value)
	{
		radii[index]=value;
		dirty=true;
	}
	public void CopyRadii(out double[] copy)
	{
		copy=new double[radii.Length];
		radii.CopyTo(copy,0);
	}
	public double MaxRadius()
	{
		int count = radii.Length;
		// Starts from the first radius, so an empty array throws IndexOutOfRangeException;
		// MinRadius works the same way.
		double  result = radii[0];
		for(int index=0; index<count; index++)
		{
			if(radii[index]>result)
			{
				result=radii[index];
			}
		}
		return result;
	}
	public double MinRadius()
	{
		int count = radii.Length;
		double  result = radii[0];
		for(int index=0; index<count; index++)
		{
			if(radii[index]<result)
			{
				result=radii[index];
			}
		}
		return result;
	}
	public void Normalize(double top, double range)
	{
		int count = radii.Length;
		// Values below top minus range are clamped first; then floor maps to 0 and top maps to 1.
		// For example, top 0 and range 60 turn -30 into 0.5 and -80 into 0. Values above top end
		// up above 1.
		double  floor = top-range;
		for(int index=0; index<count; index++)
		{
			if(radii[index]<floor)
			{
				radii[index]=floor;
			}
			radii[index]=(radii[index]-floor)/range;
		}
		dirty=true;
	}
	public void Remap(double sourceHigh, double sourceLow,
						double targetHigh, double targetLow,
						bool clampHigh, bool clampLow)
	{
		int count = radii.Length;
		double  sourceSpan = sourceHigh-sourceLow;
		double  targetSpan = targetHigh-targetLow;
		// A linear map from source to target. With source 0..10 and target 0..1, a radius of 12
		// becomes 1.2, or 1 when clampHigh is set.
		double  scale = targetSpan/sourceSpan;
		for(int index=0; index<count; index++)
		{
			radii[index]=(radii[index]-sourceLow)*scale+targetLow;
			if(clampHigh && radii[index]>targetHigh)
			{
				radii[index]=targetHigh;
			}
			if(clampLow && radii[index]<targetLow)
			{
				radii[index]=targetLow;
			}
		}
		dirty=true;
	}
	// Create polar coords
	protected internal void BuildPoints()
	{
		if(!dirty)
		{
			return;
		}
		int count = radii.Length;
		points=new Point3D[count];
		for(int index=0; index<count; index++)
		{
			points[index]=new Point3D();
			// Angles step evenly over a full turn without repeating 0. With four radii they are 0,
			// 90, 180 and 270 degrees, so index 1 lands on (r,0,0).
			double angle = index*2*Math.PI/count;
			points[index][0]=radii[index]*Math.Sin(angle);
			points[index][1]=0;
			points[index][2]=radii[index]*Math.Cos(angle);
		}
		dirty=false;
	}
	public void Receive(Vector3 rotation)
	{
		// Points are rotated in place and only rebuilt once the radii change, so successive calls
		// compound the rotation.
		BuildPoints();
		int count = radii.Length;
		EulerRotation rotator = new EulerRotation(rotation.ToArray());
		for(int index=0; index<count; index++)
		{
			double[] rotated = points[index].ToArray();
			rotator.Rotate(rotated,true);
			points[index][0]=rotated[0];
			points[index][1]=rotated[1];
			points[index][2]=rotated[2];
		}
	}
}
}
