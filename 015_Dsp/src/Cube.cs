/*
 * Holds the eight corners of a box and changes them in place. Receive builds an Euler rotation
 * from a Vector3 and passes each corner's components to it, and Visit adds an offset to every
 * corner. The array-taking constructor rejects any length other than eight.
 */
using System;
namespace s3
{
public class Cube:IVisitor, IReceiver
{
	private const int cornerTotal = 8;
	private Point3D[] corners=new Point3D[cornerTotal];
	protected internal static int CornerCount
	{
		get {return cornerTotal;}
	}
	protected internal Point3D[] Corners
	{
		get {return corners;}
		set {corners=value;}
	}
	public Cube()
	{
		corners[0]=new Point3D(0,0,0);
		corners[1]=new Point3D(0,0,0);
		corners[2]=new Point3D(0,0,0);
		corners[3]=new Point3D(0,0,0);
		corners[4]=new Point3D(0,0,0);
		corners[5]=new Point3D(0,0,0);
		corners[6]=new Point3D(0,0,0);
		corners[7]=new Point3D(0,0,0);
	}
	/// <summary>
	/// Centers the box on the origin using half extents; for example, 2, 4, 6 gives corners at ±1,
	/// ±2, ±3. Corners 0 to 3 lie at +x, and each corner i+4 mirrors corner i in x.
	/// </summary>
	public Cube(double width, double height, double depth)
	{
		width *= 0.5;
		height *= 0.5;
		depth *= 0.5;
		corners[0]=new Point3D(width ,height ,depth );
		corners[1]=new Point3D(width ,height ,-depth );
		corners[2]=new Point3D(width ,-height ,-depth );
		corners[3]=new Point3D(width ,-height ,depth );
		corners[4]=new Point3D(-width ,height ,depth );
		corners[5]=new Point3D(-width ,height ,-depth );
		corners[6]=new Point3D(-width ,-height ,-depth );
		corners[7]=new Point3D(-width ,-height ,depth );
	}
	public Cube(Point3D[] points)
	{
		if(points.Length!=cornerTotal)
		{
			throw new System.ArgumentOutOfRangeException("Bad array size.");
		}
		for(int index=0; index<cornerTotal; index++)
		{
			corners[index]=points[index].Clone();
		}
	}
	public void Receive(Vector3 rotation)
	{
		EulerRotation rotator = new EulerRotation(rotation.ToArray());
		for(int index=0; index<cornerTotal; index++)
		{
			rotator.Rotate(corners[index].GetComponents(),true);
		}
	}
	public void Visit(Point3D offset)
	{
		for(int index=0; index<cornerTotal; index++)
		{
			corners[index]=corners[index]+offset;
		}
	}
}
}
