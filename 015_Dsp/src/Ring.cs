/*
 * Builds a circle or arc of radius size in the XZ plane as an outline of segments+1 points, plus
 * optional markers spread along the same span. It also keeps a center point that starts at the
 * origin. Receive rotates the center, outline and markers together, and Visit translates all
 * three, so the center tracks the shape.
 */
using System;
namespace s3
{
public class Ring:IReceiver, IVisitor
{
	private double radius;
	private int pointCount;
	private int markerCount;
	private bool isArc;
	private bool filled;
	private Point3D[] outline;
	private Point3D[] markers;
	private Point3D center=new Point3D(0,0,0);
	protected internal double Radius
	{
		get {return radius;}
		set {radius=value;}
	}
	/// <summary>
	/// Receive and Visit loop up to PointCount and MarkerCount, so these must stay in step with the
	/// Outline and Markers arrays whenever either is replaced.
	/// </summary>
	protected internal int PointCount
	{
		get {return pointCount;}
		set {pointCount=value;}
	}
	protected internal int MarkerCount
	{
		get {return markerCount;}
		set {markerCount=value;}
	}
	protected internal bool IsArc
	{
		get {return isArc;}
		set {isArc=value;}
	}
	protected internal bool Filled
	{
		get {return filled;}
		set {filled=value;}
	}
	protected internal Point3D[] Markers
	{
		get {return markers;}
		set {markers=value;}
	}
	protected internal Point3D[] Outline
	{
		get {return outline;}
		set {outline=value;}
	}
	protected internal Point3D Center
	{
		get {return center;}
		set {center=value;}
	}
	protected internal Ring()
	{

	}
	public Ring(double size, int segments)
	{
		Build(size,segments,false,0,6.283185307179586,0,false);
	}
	public Ring(double size, int segments, int markerTotal, bool fill)
	{
		// Passes 0 to 0 as the span, but Build ignores the angles unless arc is true, so the
		// result is still a full circle.
		Build(size,segments,false,0,0,markerTotal,fill);
	}
	public Ring(double size, int segments, bool arc, double startAngle, double endAngle,
				int markerTotal)
	{
		Build(size,segments,arc,startAngle,endAngle,markerTotal,false);
	}
	private void Build(double size, int segments, bool arc,
								double startAngle, double endAngle, int markerTotal,bool fill)
	{
		double angle;
		radius=size;
		markerCount=markerTotal;
		pointCount=segments+1;
		isArc=arc;
		filled=fill;
		if(!isArc)
		{
			startAngle=0;
			endAngle=6.283185307179586;
		}
		outline=new Point3D[pointCount];
		for(int index=0; index<pointCount; index++)
		{
			// Reduces to startAngle plus index/(pointCount-1) of the span. With 4 segments over a
			// full turn the angles are 0, 90, 180, 270 and 360 degrees, and the last point closes
			// onto the first.
			angle=(startAngle+(index)/((double)(pointCount-1))*2*Math.PI*(endAngle-startAngle)
				/6.283185307179586);
			outline[index]=new Point3D(radius*Math.Cos(angle),0,radius*Math.Sin(angle));
		}
		if(markerCount > 0)
		{
			markers=new Point3D[markerCount];
			for(int index=0; index<markerCount; index++)
			{
				angle=(startAngle);
				// A single marker sits at startAngle. With more, the first and last sit at the two
				// ends of the span, which for a full circle is the same point.
				if(markerCount>1)
				{
					angle+=(index)/((double)(markerCount-1))*2*Math.PI*
						(endAngle-startAngle)
						/6.283185307179586;
				}
				markers[index]=new Point3D(radius*Math.Cos(angle)
					,0,radius*Math.Sin(angle));
			}
		}
	}
	public void Receive(Vector3 rotation)
	{
		EulerRotation rotator = new EulerRotation(rotation.ToArray());
		var centerValues=center.ToArray();
		rotator.Rotate(centerValues,true);
		center=new Point3D(centerValues[0],centerValues[1],centerValues[2]);
		for(int index=0; index<pointCount; index++)
		{
			var outlineValues=outline[index].ToArray();
			rotator.Rotate(outlineValues,true);
			outline[index]=new Point3D(outlineValues[0],outlineValues[1],outlineValues[2]);
		}
		if(markerCount > 0)
		{
			for(int index=0; index<markerCount; index++)
			{
				var markerValues=markers[index].ToArray();
				rotator.Rotate(markerValues,true);
				markers[index]=new Point3D(markerValues[0],markerValues[1],markerValues[2]);
			}
		}
	}
	public void Visit(Point3D offset)
	{
		center+=offset;
		for(int index=0; index<pointCount; index++)
		{
			outline[index]=outline[index]+offset;
		}
		if(markerCount>0)
		{
			for(int index=0; index<markerCount; index++)
			{
				markers[index]=markers[index]+offset;
			}
		}
	}
}
}
